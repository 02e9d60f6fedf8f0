/*
 * Saves and loads objects of the given type as indented UTF-8 XML in the document folder. The
 * previous non-empty file is kept under the same name with an underscore appended. Load falls back
 * to that copy when the main file is missing or empty, and returns null on any failure.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using Sce.PlayStation.Core;

namespace Alvanix.rLib
{
	public class rSaveLoadXml<Type> where Type : class, rISaveData
	{
		public bool Save(string file, Type data)
		{
			bool result = true;
			try
            {
                string path = rFile.GetDocumentFilePath() + file;

                // バックアップファイルを上書き保存
                string backup = string.Format("{0}_", path);

                // An empty earlier file is left out, so the backup keeps the last non-empty save.
                if (File.Exists(path) == true)
                {
					FileInfo f = new FileInfo(path);
					if(f.Length > 0)
					{
						// 一つ前に保存したファイルが空でなければバックアップ
                        File.Copy(path, backup, true);
					}
                }

				XmlWriterSettings  settings = new XmlWriterSettings();
				settings.Indent = true;
				settings.Encoding = Encoding.UTF8;

				MemoryStream ms = new MemoryStream();
				XmlSerializer serializer = new XmlSerializer(typeof(Type));
				XmlWriter writer = XmlWriter.Create(ms, settings);

				serializer.Serialize(writer, data);

				// The file is opened only once the data is serialized, so a failure leaves it untouched.
				Stream s  = File.Open(path, FileMode.Create);

				s.Write (ms.ToArray (), 0,(int)ms.Length);
				s.Close();

				// A zero-length result is the one failure passed to the caller, as
				// EmptySaveFileException; other errors give false.
				if (new FileInfo(path).Length <= 0)
				{
					throw new EmptySaveFileException();
				}

			}
            catch (EmptySaveFileException e)
			{
				throw e;
            }
			catch (Exception)
			{
				result = false;
			}

			return result;
		}

		public Type Load(string file) 
		{
			Type result = null; 
			try
			{
                string path = rFile.GetDocumentFilePath() + file;

				Stream s;


				try
				{
					s = File.Open(path, FileMode.Open);
				}
				catch (FileNotFoundException)
				{
					s = null;
				}

                // 読み込みに失敗した場合はバックアップからロードを試みる
                if (s==null || s.Length <= 0)
                {
                    if (s != null)
                    {
                        s.Close();
                    }
                    // A missing or empty main file switches to the underscore copy; if that copy
                    // is missing too, the exception lands in the outer catch and null is returned.
                    string backup = string.Format("{0}_", path);
                    s = File.Open(backup, FileMode.Open);
                }

				XmlSerializer serializer = new XmlSerializer(typeof(Type));

				byte[] buf = new byte[ s.Length ];

				s.Read(buf, 0, (int)s.Length);
				// Closed before parsing, so a malformed file does not keep it open.
				s.Close();

				MemoryStream ms = new MemoryStream( buf );

				XmlReaderSettings readerSettings = new XmlReaderSettings();
				// DTDs are refused and no resolver is set, so the document cannot pull in external
				// entities.
				readerSettings.DtdProcessing = DtdProcessing.Prohibit;
				readerSettings.XmlResolver = null;

				// A root of another type makes the as-cast give null.
				result = serializer.Deserialize(XmlReader.Create(ms, readerSettings)) as Type;
			}
			catch (Exception )
			{
			}

			return result;
		}

		/// <summary>
		/// Deletes only the main file, not its underscore copy; errors give false.
		/// </summary>
		public bool Discard(string file)
		{
			bool result = false;

			try
			{
                string path = rFile.GetDocumentFilePath() + file;
				File.Delete(path);
				result = true;
			}
			catch (Exception)
			{
			}

			return result;
		}

		private string UTF8ByteArrayToString(byte[] characters) {
			UTF8Encoding encoding = new UTF8Encoding();
			string constructedString = encoding.GetString(characters);
			return constructedString;
		}
 
		private Byte[] StringToUTF8ByteArray(String pXmlString) {
			UTF8Encoding encoding = new UTF8Encoding();
			Byte[] byteArray = encoding.GetBytes(pXmlString);
			return byteArray;
		}
 

	}


    class EmptySaveFileException : System.Exception
    {
        public EmptySaveFileException()
        {
        }
    }
}
