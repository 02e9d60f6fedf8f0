/*
 * Gives access to one entry inside a bound resource file: _parent is the bind file and _resNo the
 * number used to fetch the entry from it. Data arrives either through ReadAll, which registers
 * this object with rFileManager, or through the Wait methods, which block and load through
 * ReadProcess. ReadProcess picks the bytes by bind type, inflates them when the entry is
 * compressed, and records any failure in error and errorMsg before rethrowing. Callers poll
 * isReady, which also turns true on error, before using bytes or text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;

namespace Alvanix.rLib
{
    /// <summary>
    /// ResourceManager用ファイルクラス
    /// </summary>
    public class rResourceFile : rIFile, IDisposable
    {
        // 親になるファイルクラス
        private rBindFile _parent;
        // データバッファ
        private rDataBuffer _fileBuffer;

        // データ
        private rResourceData _resData;
        // バインド済みのnumber
        private int _resNo;

        private object _lock = new object();

        /// <summary>
        /// Set while a read requested by ReadAll is pending; ReadProcess clears it when it finishes
        /// or fails.
        /// </summary>
        private bool _reading = false;

        /// <summary>
        /// 親になるファイル
        /// </summary>
        public rBindFile Parent { get { return _parent; } }

        /// <summary>
        /// file名
        /// </summary>
        public string name { get { return _resData.Name; } }

        /// <summary>
        /// ファイルデータバッファ
        /// </summary>
        public rDataBuffer Buffer { get { return _fileBuffer; } }

        /// <summary>
        /// ファイルデータのバイナリ
        /// </summary>
        public byte[] bytes { get { return _fileBuffer.bytes; } }

        /// <summary>
        /// ファイルデータのstring
        /// </summary>
        public string text { get { return UTF8Encoding.UTF8.GetString(_fileBuffer.Buffer, _fileBuffer.Start, _fileBuffer.Length); } }

        /// <summary>
        /// ファイルサイズ
        /// </summary>
        public long length { get { return _fileBuffer.Length; } }

        /// <summary>
        /// 開いているか
        /// </summary>
        public bool isOpen
        {
            get
            {
                if (_parent != null && _parent.isOpen) return true;
                return false;
            }
            
        }

        /// <summary>
        /// 読み込み中かどうか
        /// </summary>
        public bool isReading
        {
            get
            {
                // Reading is reported only while a parent exists and no error is recorded, and
                // only when the parent is still reading, the file manager reports this file, or a
                // ReadAll request is pending.
                if (_parent != null &&
                    (_parent.isReading || rFileManager.I.IsReadingFile(this) || _reading) &&
                    !error)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// すぐに閲覧可能かどうか
        /// </summary>
        public bool isReady
        {
            get
            {
                // An error also counts as ready so that polling loops such as ReadYield end; check
                // error before using bytes.
                return (_parent != null && !_parent.isReading && _fileBuffer != null) || error;
            }
        }

        /// <summary>
        /// エラーが発生したかどうか
        /// </summary>
        public bool error { get; protected set; }
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string errorMsg { get; protected set; }

        /// <summary>
        /// 進捗度（0～1）
        /// </summary>
        public float progress
        {
            get { return 0; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public rResourceFile(rBindFile parent, rResourceData data, int resNo)
        {
            _parent = parent;
            _resData = data;
            _resNo = resNo;
        }

        /// <summary>
        /// 解放
        /// </summary>
        public void Dispose()
        {
            Close();
        }
        /// <summary>
        /// ファイルを開く
        /// </summary>
        public bool Open(string name)
        {
            if (_parent != null)
            {
                // The same name keeps the current parent and its open state; any other name
                // replaces it with a new bind file while this entry's data and number stay the
                // same.
                if (_parent.name == name) return true;
                _parent = null;
            }

            _parent = new rBindFile();
            return _parent.Open(name);
        }

        /// <summary>
        /// 全データ読み込み
        /// 非同期読み込み
        /// ReadyでbytesにアクセスするとnullExceptionの場合がある
        /// 読み込みのisReadyを確認するのが安全
        /// </summary>
        public bool ReadAll()
        {
            // もう読み込んでいるのだったら現在の
            if (_fileBuffer != null) return true;

            // Requires Open first. _reading keeps the result of Regist, so a failed registration
            // lets a later ReadAll try again.
            if (!_parent.isOpen) return false;
            if (_reading) return true;
            
            _reading = true;
            _reading = rFileManager.I.Regist(this);

            return true;
        }




        /// <summary>
        /// ファイルを開く(処理停止)
        /// </summary>
        public bool OpenWait(string name)
        {
            if (_parent != null)
            {
                if (_parent.name == name) return true;
                _parent = null;
            }

            _parent = new rBindFile();
            return _parent.OpenWait(name);
        }
        /// <summary>
        /// データ読み込み
        /// return   ...読み込んだデータの長さ
        /// buffer   ...読み込み先のバッファ
        /// pos      ...読み込みスタート位置
        /// size     ...読み込みサイズ
        /// </summary>
        public int ReadWait(byte[] buffer, int pos, int size)
        {
            bool ret = true;

            // size is checked against the whole destination because copying always starts at index
            // 0 of buffer.
            if (buffer == null || buffer.Length < size) return 0;
            if (!_parent.isOpen) return 0;

            rDataBuffer bf = null;
            // Loaded data goes into the local bf, not _fileBuffer, so without an earlier ReadAll
            // or ReadAllWait each call loads the entry again.
            if (_fileBuffer == null)
            {
                ret = ReadProcess(_parent, ref bf, pos, size);
            }
            else
            {
                bf = _fileBuffer;
            }

            if (ret)
            {
                // Clamps to the bytes left after pos: entry length 100, pos 90 and size 20 copy 10
                // bytes and return 10.
                if (bf.Length - pos < size)
                {
                    size = bf.Length - pos;
                }
                Array.Copy(bf.Buffer, bf.Start + pos, buffer, 0, size);
                return size;
            }

            return 0;
        }
        /// <summary>
        /// 全データ読み込み
        /// 読み込み完了は関数内で行われた時点
        /// </summary>
        public bool ReadAllWait()
        {
            bool ret = true;

            if (_fileBuffer == null)
            {
                if (!_parent.isOpen) return false;
                // Passing the field by ref stores the result straight into what ReadAll and
                // isReady check.
                ret = ReadProcess(_parent, ref _fileBuffer, 0, -1);
            }
            return ret;
        }

        /// <summary>
        /// Yieldで簡単に読み込むためのもの
        /// 使うのは自由だが、利用範囲は狭そう
        /// </summary>
        public IEnumerator ReadYield(string name)
        {
            // Starts a read and then yields until isReady, which also ends the loop on error.
            Open(name);
            ReadAll();

            while (!isReady) yield return 0;
        }

        /// <summary>
        /// ファイルを閉じる
        /// </summary>
        public void Close()
        {
            // Drops only the references; isOpen becomes false, and reads need Open again.
            _parent = null;
            _fileBuffer = null;
        }


        private bool ReadProcess(rBindFile file, ref rDataBuffer oBuffer, int offset, int getsize)
        {
            if (oBuffer != null) return true;

            error = false;
            // Returns when the bind file is closed; otherwise the loop below blocks this thread in
            // 10 ms steps until the bind file's own read finishes.
            if (!file.isOpen) return false;
            while (file.isReading) Thread.Sleep(10);
            
            try
            {
                rDataBuffer buffer = null;
                // Zip and Cat entries are fetched from the bind file by number; Through takes the
                // whole bind file as this entry and blocks until it has been read in full. Any
                // other bind type leaves buffer null.
                switch (_resData.BindType)
                {
                    case rBindType.Zip:
                        buffer = file.GetFile(_resNo);
                        break;

                    case rBindType.Cat:
                        buffer = file.GetFile(_resNo);
                        break;

                    case rBindType.Through:
                        if (!file.ReadAllWait())
                        {
                            error = true;
                            return false;
                        }

                        while (!file.isReady) Thread.Sleep(10);
                        buffer = file.bytes;
                        break;
                }

                if (_resData.Compress)
                {
                    // 解凍
                    buffer = Decompress(buffer);
                }

                oBuffer = buffer;
                _reading = false;
            }
            catch (Exception ex)
            {
                // The failure is recorded so that error and isReady report it, then rethrown to
                // the caller.
                errorMsg = ex.ToString();
                oBuffer = null;
                error = true;

                _reading = false;
                throw;
            }

            return true;
        }

        private byte[] Decompress(rDataBuffer source)
        {
            // Inflates raw Deflate data from the entry's slice of the source buffer, copying 1 KB
            // at a time into a growing output stream.
            var sourceStream = new MemoryStream(source.Buffer, source.Start, source.Length);
            using DeflateStream stream = new DeflateStream(sourceStream, CompressionMode.Decompress);

            MemoryStream outStream = new MemoryStream();
            var buffer = new byte[1024];

            int readSize = 0;
            while (0 < (readSize = stream.Read(buffer, 0, buffer.Length)))
            {
                outStream.Write(buffer, 0, readSize);
            }

            return outStream.ToArray();
        }

    }

}
