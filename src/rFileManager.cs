using System;
using System.Collections.Generic;

namespace Alvanix.rLib
{
	public class rFileManager : IDisposable
	{
		#region シングルトン
		private static rFileManager _sInstance = null;
		public static rFileManager I
		{
			get { return _sInstance; }
		}
		public static void CreateInstance()
		{
			_sInstance = new rFileManager();
		}
		public static void DestroyInstance()
		{
			_sInstance.Dispose();
			_sInstance = null;
		}
		#endregion

		public bool IsReading
		{
			get { return 0 < _rFileList.Count || 0 < _rBindFileList.Count; }
		}

		public bool IsReadingFile(rIFile file)
		{
			if(file is rBindFile)
				lock (_rBindFileList) return _rBindFileList.Contains(file);
			lock (_rFileList) return _rFileList.Contains(file);
		}

		private List<rIFile> _rFileList = new List<rIFile>();
		private List<rIFile> _rBindFileList = new List<rIFile>();

		private rFileManager()
		{
		}

		public void Dispose()
		{
			_rFileList.Clear();
			_rBindFileList.Clear();
		}

		public bool Regist(rIFile file)
		{
			return Regist(file, null);
		}

		public bool Regist(rIFile file, Action<rDataBuffer> postAction)
		{
			// A file that is already ready is not queued: the callback gets its buffer at once and
			// false is returned.
			if(file.isReady)
			{
				if(postAction != null)
					postAction(file.Buffer);
				return false;
			}

			// rBindFile reads are queued with priority 0 and all others with 1.
			int priority = 1;
            if (file is rBindFile) { 
                lock (_rBindFileList)
                {
                    _rBindFileList.Add(file);
                }
                priority = 0;
            }
            else
            {
                lock (_rFileList)
                {
                    _rFileList.Add(file);
                }
            }

			rSimpleTask.I.Regist(priority ,() =>
			                     {
				// Any exception from the read or the callback is swallowed, so Remove always runs
				// and IsReadingFile turns false.
				try { 
					file.ReadAllWait();
					if(postAction != null)
						postAction(file.Buffer);
				} catch(Exception){}
				Remove(file);
			});
			return true;
		}

		public void Remove(rIFile file)
		{
            if (file is rBindFile)
            {
                lock (_rBindFileList)
                {
                    _rBindFileList.Remove(file);
                }
            }
            else
            {
                lock (_rFileList)
                {
                    _rFileList.Remove(file);
                }
            }
		}
	}
}
