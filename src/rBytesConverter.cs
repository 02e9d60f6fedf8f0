/*
 * Reads numbers, booleans and strings out of binary data in two ways. Instance methods walk a byte
 * array with a cursor that each read advances by the value's width. Static methods read the same
 * kinds of values straight from a Stream. Strings come as NUL-terminated UTF-8, as fixed-length
 * UTF-8 or Shift_JIS, or through a stored offset, and rSerializer's Deserialize methods are built
 * on the static stream readers.
 */
using System;
using System.IO;
using System.Text;

public class rBytesConverter
{
	private byte[] _bytes;
	private int _index;
	private int _length;
	private int _start;

	static rBytesConverter()
	{
		// Shift_JIS is a code page that .NET serves only through this provider.
		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
	}

	/// <summary>
	/// Cursor and start both begin at start; Seek positions are measured from start.
	/// </summary>
	public rBytesConverter(byte[] bytes, int start)
	{
		_bytes = bytes;
		_index = start;
		_start = start;
		_length = bytes.Length - start;
	}

	public rBytesConverter(rDataBuffer buffer)
	{
		_bytes = buffer.Buffer;
		_index = buffer.Start;
		_start = buffer.Start;
		_length = buffer.Length;
	}

	public void Initialize(byte[] bytes, int start)
	{
		_bytes = bytes;
		_index = start;
		_start = start;
		_length = bytes.Length - start;
	}

	/// <summary>
	/// Ignored unless n is below the array length; otherwise the cursor moves to start plus n.
	/// </summary>
	public void Seek(int n)
	{
		if (n < _bytes.Length)
		{
			_index = _start + n;
		}
	}

	public void SeekAdd(int n)
	{
		int a = _index + n;
		if (a < _bytes.Length)
		{
			_index = a;
		}
	}

	public int ToInt32()
	{
		_index += 4;
		return BitConverter.ToInt32(_bytes, _index - 4);
	}

	public Int16 ToInt16()
	{
		_index += 2;
		return BitConverter.ToInt16(_bytes, _index - 2);
	}

	public sbyte ToInt8()
	{
		return (sbyte)_bytes[_index++];
	}

    public sbyte ToSByte()
    {
        return (sbyte)_bytes[_index++];
    }

	public uint ToUInt32()
	{
		_index += 4;
		return BitConverter.ToUInt32(_bytes, _index - 4);
	}

	public ushort ToUInt16()
	{
		_index += 2;
		return BitConverter.ToUInt16(_bytes, _index - 2);
	}

	public byte ToUInt8()
	{
		return _bytes[_index++];
	}

    public byte ToByte()
    {
        return _bytes[_index++];
    }

	public string ToUTF8ByPos()
	{
		// The stored 32-bit offset, plus 16, locates the string in the whole array; only the
		// 4-byte offset is consumed from the cursor, and the text must be followed by a NUL for
		// the cut to work.
		int readPos = BitConverter.ToInt32(_bytes, _index) + 16;
		_index += 4;

		string result = Encoding.UTF8.GetString(_bytes, readPos, _bytes.Length - readPos);

		return result.Substring(0, result.IndexOf('\0'));
	}

	public string ToUTF8()
	{
		int n = 0;
		// Stops at a NUL or at the array's second-to-last byte, then n is bumped to consume the
		// terminator, so for 41 42 00 the cursor moves 3 and 2 bytes decode. Without a terminator
		// the last byte is consumed but not decoded.
		while (_index + n < _bytes.Length - 1 && _bytes[_index + n] != 0)
		{
			n++;
		}

		n++;

		_index += n;

		try
		{
			return Encoding.UTF8.GetString(_bytes, _index - n, n - 1);
		}
		catch (Exception )
		{
		}

		return null;
	}

	public string ToUTF8ByFix(int length)
	{
		_index += length;

		return Encoding.UTF8.GetString(_bytes, _index - length, length);
	}

    public string ToSJisByFix(int length)
    {
        _index += length;

        // Consumes length bytes but decodes length minus one, leaving out the final byte.
        return Encoding.GetEncoding("Shift_JIS").GetString(_bytes, _index - length, length - 1);
    }

	public float ToSingle()
	{
		_index += 4;

		return BitConverter.ToSingle(_bytes, _index - 4);
	}

	public double ToDouble()
	{
		_index += 8;

		return BitConverter.ToDouble(_bytes, _index - 8);
	}

	public bool ToBoolean()
	{
		_index++;

		return BitConverter.ToBoolean(_bytes, _index - 1);
	}

	/// <summary>
	/// Scratch buffer reused by every static fixed-width read.
	/// </summary>
	private static byte[] sBuffer = new byte[8];

	public static Int64 ToInt64(System.IO.Stream s)
	{
		s.Read(sBuffer, 0, 8);
		return BitConverter.ToInt64(sBuffer, 0);
	}

	public static Int32 ToInt32(System.IO.Stream s)
	{
		s.Read(sBuffer, 0, 4);
		return BitConverter.ToInt32(sBuffer, 0);
	}

	public static Int16 ToInt16(System.IO.Stream s)
	{
		s.Read(sBuffer, 0, 2);
		return BitConverter.ToInt16(sBuffer, 0);
	}

	public static sbyte ToInt8(System.IO.Stream s)
	{
		s.Read(sBuffer, 0, 1);
		return (sbyte)sBuffer[0];
	}

    public static sbyte ToSByte(System.IO.Stream s)
    {
        s.Read(sBuffer, 0, 1);
        return (sbyte)sBuffer[0];
    }

	public static UInt64 ToUInt64(System.IO.Stream s)
	{
		s.Read(sBuffer, 0, 8);
		return BitConverter.ToUInt64(sBuffer, 0);
	}

	public static uint ToUInt32(System.IO.Stream s)
	{
		s.Read(sBuffer, 0, 4);
		return BitConverter.ToUInt32(sBuffer, 0);
	}

	public static UInt16 ToUInt16(System.IO.Stream s)
	{
		s.Read(sBuffer, 0, 2);
		return BitConverter.ToUInt16(sBuffer, 0);
	}

	public static byte ToUInt8(System.IO.Stream s)
	{
		s.Read(sBuffer, 0, 1);
		return sBuffer[0];
	}

    public static byte ToByte(System.IO.Stream s)
    {
        s.Read(sBuffer, 0, 1);
        return sBuffer[0];
    }

	public static string ToUTF8ByPos(System.IO.Stream s)
	{ 
		s.Read(sBuffer, 0, 4);
		int readPos = BitConverter.ToInt32(sBuffer, 0) + 16;
		long backPos = s.Position;
		// Reads from the offset plus 16, counts up to and including the terminator, rewinds to
		// decode, then returns to just after the 4-byte offset.
		s.Seek(readPos, SeekOrigin.Begin);
		int n = 0;
		// When the stream can read, the loop ends only through the break below.
		while(s.CanRead)
		{
			n++;
			// ReadByte gives -1 at the end of the stream, which ends the scan like a terminator.
			if(s.ReadByte() <= 0)
			{
				break;
			}
		}

		s.Seek(readPos, SeekOrigin.Begin);

		byte[] buf = new byte[n];
		s.Read(buf, 0, n);

		string result = Encoding.UTF8.GetString(buf, 0, n);

		s.Seek(backPos, SeekOrigin.Begin);

		return result;
	}

	public static string ToUTF8(System.IO.Stream s)
	{
		int n = 0;

		long backPos = s.Position;

		while (s.CanRead)
		{
			n++;
		
			if (s.ReadByte() <= 0)
			{
				break;
			}
		}

		// n of 1 means the first byte was a terminator or the stream had ended; that byte stays
		// consumed.
		if (n <= 1)
		{
			return "";
		}

		try
		{
			byte[] buf = new byte[n];
			s.Seek(backPos, SeekOrigin.Begin);
			s.Read(buf, 0, n);

			// For 61 62 00, n is 3, so three bytes are reread and the stream ends past the
			// terminator, and two are decoded.
			return Encoding.UTF8.GetString(buf, 0, n - 1);
		}
		catch (Exception )
		{
		}

		return null;
	}

	public static string ToUTF8ByFix(System.IO.Stream s, int length)
	{ 

		byte[] buf = new byte[length];

		s.Read(buf, 0, length);

		try
		{
			return Encoding.UTF8.GetString(buf, 0, length);
		}
		catch (Exception )
		{
		}

		return null;
	}


	public static float ToSingle(System.IO.Stream s)
	{
		s.Read(sBuffer, 0, 4);
		return BitConverter.ToSingle(sBuffer, 0);
	}

	public static double ToDouble(System.IO.Stream s)
	{
		s.Read(sBuffer, 0, 8);
		return BitConverter.ToDouble(sBuffer, 0);
	}

	public static bool ToBoolean(System.IO.Stream s)
	{
		s.Read(sBuffer, 0, 1);

		return BitConverter.ToBoolean(sBuffer, 0);
	}

}
