/*
 * Describes a slice of a byte array by buffer, start and length, and can hand the slice back as
 * its own array.
 */
using System;

public class rDataBuffer : IDisposable
{
	public rDataBuffer(byte[] buffer, int start, int length)
	{
		Buffer = buffer;
		Start = start;
		Length = length;
	}

	private byte[] _bytes;

	public byte[] Buffer
	{
		get;
		protected set;
	}

	public int Start
	{
		get;
		protected set;
	}

	public int Length
	{
		get;
		protected set;
	}

	public byte[] bytes
	{
		get
		{
			// Built on first use: a slice covering the whole array is returned as it is, and any
			// other slice is copied once and cached.
			if (_bytes != null)
			{
				return _bytes;
			}
			else if (Start == 0 && Length == Buffer.Length)
			{
				_bytes = Buffer;
			}
			else
			{
				_bytes = new byte[Length];
				System.Array.Copy(Buffer, Start, _bytes, 0, Length);
			}
			return _bytes;
		}
	}

	public void Dispose()
	{
		Buffer = null;
		Start = 0;
		Length = 0;
		_bytes = null;
	}

	public static implicit operator rDataBuffer(byte[] buf)
	{
		return new rDataBuffer(buf, 0, buf.Length);
	}

	
}
