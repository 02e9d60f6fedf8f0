using System;
using System.IO;
using System.IO.Compression;

namespace Alvanix.rLib
{
	/// <summary>
	/// A file that holds several stored files, read whole under /Application/.
	///
	/// Cat layout (little-endian):
	///   4 bytes  header, skipped
	///   int32    count
	///   count x  { int32 offset from the start of the file, int32 size }
	///   data     the stored files, each at its offset
	/// Zip: a zip archive; the no-th stored file is its no-th entry.
	/// Through: the file itself is the resource, so GetFile is not used.
	/// </summary>
	public class rBindFile : rFile
	{
		public rBindFile()
		{
		}

		/// <summary>
		/// The no-th stored file; the archive is read first if it is not yet.
		/// </summary>
		public rDataBuffer GetFile( int no )
		{
			if( Buffer == null && !ReadAllWait() )
			{
				throw new IOException( "cannot read " + name );
			}
			rDataBuffer buffer = Buffer;
			if( IsZip( buffer ) )
			{
				using( var archive = new ZipArchive( new MemoryStream( buffer.Buffer, buffer.Start, buffer.Length ), ZipArchiveMode.Read ) )
				using( var entry = archive.Entries[no].Open() )
				{
					var data = new MemoryStream();
					entry.CopyTo( data );
					return data.ToArray();
				}
			}
			var converter = new rBytesConverter( buffer );
			converter.Seek( 4 );
			int count = converter.ToInt32();
			if( no < 0 || count <= no )
			{
				throw new ArgumentOutOfRangeException( "no", "no stored file " + no + " in " + name );
			}
			converter.SeekAdd( no * 8 );
			int offset = converter.ToInt32();
			int size = converter.ToInt32();
			return new rDataBuffer( buffer.Buffer, buffer.Start + offset, size );
		}

		private static bool IsZip( rDataBuffer b )
		{
			return 4 <= b.Length && b.Buffer[b.Start] == 'P' && b.Buffer[b.Start + 1] == 'K' && b.Buffer[b.Start + 2] == 3 && b.Buffer[b.Start + 3] == 4;
		}
	}
}
