/*
 * Reads files read-only from the application content folder into an rDataBuffer, either on the
 * calling thread or in the background. Open or OpenWait sets the FileStream. ReadAllWait then
 * fills Buffer with the whole file, while ReadAll hands the file to rFileManager, which runs
 * ReadAllWait on a task and tracks it until done. Callers poll isReady and isReading, and Close
 * drops both stream and buffer.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;

namespace Alvanix.rLib
{
	public class rFile : rIFile, IDisposable
	{
		public rDataBuffer Buffer{
			get{ return _fileBuffer; }
			protected set{ _fileBuffer = value; }
		}

		protected rDataBuffer _fileBuffer = null;

		public byte[] bytes{
			get{
				if(_fileBuffer == null)
				{
					return null;
				}
				return _fileBuffer.bytes;
			}
		}
		/// <summary>
		/// Needs a loaded buffer: with none, bytes is null and Encoding.GetString throws
		/// ArgumentNullException.
		/// </summary>
		public string text{
			get{
				return System.Text.Encoding.UTF8.GetString(bytes);
			}
		}

		public long length{
			get{ 
				return File == null ? 0 : File.Length; 
			}
		}

		public string name { get; private set; }

		public bool isOpen
		{
			get{ return File != null && File.CanRead; }
		}
		public bool isReading
		{
			get{ return File != null && rFileManager.I.IsReadingFile(this) && !error; }
		}
		public bool isReady
		{
			// Parsed as (File, buffer and not _wait) || error, so a failed open or read also
			// counts as ready and ends a poll such as ReadYield.
			get{ return File != null && _fileBuffer != null && !_wait || error; }
		}
		public bool error { get; protected set; }
		public string errorMsg { get; protected set; }
		public float progress{ get{ return 0; } }

		public FileStream File { get; protected set; }

		protected bool _wait = false;

		public rFile()
		{
			File = null;
		}
		public rFile(string fname)
		{
			OpenWait(fname);
		}
		public rFile(string fname, bool async)
		{
			if (!async)
			{
				OpenWait(fname);
			}
			else 
			{
				Open(fname);
			}
		}
		~rFile()
		{
			Dispose();
		}
		public void Dispose()
		{
			Close();
		}
		/// <summary>
		/// Close runs after name and error are reset, so any earlier stream and buffer are dropped
		/// first. A missing file returns false with error set; any other exception also sets error
		/// but is rethrown.
		/// </summary>
		public bool Open(string name)
		{
			this.name = name;
			error = false;

			Close();
			try
			{
				File = new FileStream(GetContentFilePath(name), FileMode.Open, FileAccess.Read);
			}
			catch(FileNotFoundException)
			{
				File = null;
				error = true;
				return false;
			}
			catch(Exception)
			{
				error = true;
				throw;
			}
			return true;
		}

		/// <summary>
		/// Returns true once the file is handed to rFileManager, even when Regist skips queuing it
		/// because the file is already ready.
		/// </summary>
		public virtual bool ReadAll()
		{
			if (File != null)
			{
				rFileManager.I.Regist(this);
				return true ;
			}
			return false;
		}


		public bool OpenWait(string name)
		{
			this.name = name;
			error = false;

			Close();
			try
			{
				File = new FileStream(GetContentFilePath(name), FileMode.Open, FileAccess.Read);
			}
			catch(FileNotFoundException)
			{
				File = null;
				error = true;
				return false;
			}
			catch(Exception)
			{
				error = true;
				throw;
			}
			return true;
		}

		/// <summary>
		/// Reads up to size bytes from file offset pos into the start of buffer and returns the
		/// count read, which can be less than size; a null or too small buffer returns 0.
		/// </summary>
		public int ReadWait(byte[] buffer, int pos, int size)
		{
			int ret = 0;
			if (buffer == null || buffer.Length < size)
			{
				return 0;
			}
			try
			{
				lock (File)
				{
					File.Seek(pos, SeekOrigin.Begin);
					ret = File.Read(buffer, 0, size);
				}
			}
			catch(Exception)
			{
				// On failure the stream is closed and cleared, error is set and 0 is returned.
				File.Close();
				File = null;
				error = true;
				return 0;
			}
			return ret;
		}

		public virtual bool ReadAllWait()
		{
            bool success = false;
			if (File != null)
			{
				// success needs at least one byte, so an empty file returns false yet still gets a
				// zero-length buffer.
				var buffer = new byte[File.Length];
                lock (File)
				{
					File.Seek(0, SeekOrigin.Begin);
                    success = 0 < ReadWait(buffer,0,(int)File.Length);
				}
                _fileBuffer = buffer;
			}
            return success;
		}

		public IEnumerator ReadYield(string name)
		{
			Open(name);
			ReadAll();
			// If the file is missing, Open sets error, so isReady is true at once and the loop
			// ends without yielding.
			while(!isReady) { yield return 0; }
		}

		public void Close()
		{
			if(File != null)
				File.Close(); 
			_fileBuffer = null;
			File = null;
		}

		public static string GetContentFilePath(string name)                     { return "/Application/"+name; }
		public static string GetCacheFilePath(string name)                       { return "/Documents/Cache/"+name; }
		public static string GetTemporaryFilePath(string name)                   { return "/Temp/"+name; }
		public static string GetDocumentFilePath()                               { return "/Documents/"; }
		
		public static byte[] GetAssemblyFile(string file)
		{
			var assembly = Assembly.GetExecutingAssembly();
			if (assembly.GetManifestResourceInfo(file) == null) 
			{
				throw new FileNotFoundException("File not found.", file);
			}
			var stream = assembly.GetManifestResourceStream(file);
			var buffer = new byte[stream.Length];
			stream.Read(buffer, 0, buffer.Length);
			stream.Close();
			return buffer;
		}
	}
}
