/*
 * Stores byte payloads in the document folder wrapped with their SHA-256 hash, and reads them back
 * with a check. Save first copies any existing file to the same name plus .bak. It then writes the
 * first 16 hash bytes, the payload, and the last 16 hash bytes in reverse order. Load undoes that
 * layout and recomputes the hash over the payload. When the main file is unreadable or does not
 * match, Load turns to the .bak file and reports LoadBackup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;

using Sce.PlayStation.Core;

namespace Alvanix.rLib
{
    public class rSaveLoad
    {
        /// <summary>
        /// Success means the main file was used, LoadBackup that a .bak file supplied the payload,
        /// and Fail that neither did.
        /// </summary>
        public enum LoadState
        {
            Success,
            LoadBackup,

            Fail,
        }

        private const int HASH_SIZE = 32;

        /// <summary>
        /// Returns false instead of throwing when any step fails, including the backup copy.
        /// </summary>
        public static bool Save(string file, byte[] data)
        {
            bool result = true;
            try
            {
                string path = rFile.GetDocumentFilePath() + file;

                if (File.Exists(path))
                {
                    // セーブ前にバックアップ
                    string backup = string.Format("{0}.bak", path);

                    // バックアップは削除して上書き
                    if (File.Exists(backup))
                        File.Delete(backup);

                    File.Copy(path, backup, true);
                }

                // Byte -> ハッシュ
                var sha256 = SHA256.Create();
                byte[] hash = sha256.ComputeHash(data);

                // ハッシュ + data
                byte[] fileBytes = new byte[data.Length + hash.Length];

                // The payload starts at offset 16, after the first hash half; for a 10-byte
                // payload the file is 42 bytes, with the payload at 16 to 25.
                data.CopyTo(fileBytes, HASH_SIZE / 2);

                // 先頭にHASH 16byte
                var hashLength = HASH_SIZE / 2;
                for (int i = 0; i < hashLength; ++i)
                {
                    fileBytes[i] = hash[i];
                }

                // 後方にHASH 16byte
                for (int i = 0; i < hash.Length - hashLength; ++i)
                {
                    // The second half runs backwards from the end: hash byte 16 lands at the last
                    // index, 41 in that example, and hash byte 31 lands at index 26.
                    fileBytes[fileBytes.Length - 1 - i] = hash[hashLength + i];
                }

                // HAS付きでファイルに保存
                File.WriteAllBytes(path, fileBytes);
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Falls back to path.bak when the main file is missing, empty, too short or fails its hash,
        /// returning LoadBackup. With checkHash false, a corrupted file still returns its payload.
        /// </summary>
        public static LoadState Load(string file, out byte[] dest, bool checkHash)
        {
            LoadState result = LoadState.Success;

            dest = null;

            try
            {
                string path = rFile.GetDocumentFilePath() + file;

                byte[] bytes = null;
                // Only a missing file is treated as absent here; other read errors reach the outer
                // catch.
                try
                {
                    bytes = File.ReadAllBytes(path);
                }
                catch (FileNotFoundException)
                {
                    bytes = null;
                }

                // 読み込みに失敗した場合はバックアップからロードを試みる
                if (bytes == null || bytes.Length <= 0)
                {
                    try
                    {
                        path = string.Format("{0}.bak", path);
                        bytes = File.ReadAllBytes(path);

                        // When the main file was empty or missing, a later hash mismatch or
                        // exception returns Fail without trying another backup.
                        result = LoadState.LoadBackup;
                    }
                    catch (FileNotFoundException)
                    {
                        return LoadState.Fail;
                    }
                }

                byte[] savedHash = new byte[HASH_SIZE];

                // 先頭にHASH 16byte
                var hashLength = HASH_SIZE / 2;
                for (int i = 0; i < hashLength; ++i)
                {
                    savedHash[i] = bytes[i];
                }

                // 後方にHASH 16byte
                for (int i = 0; i < savedHash.Length - hashLength; ++i)
                {
                    // Reads the tail half in the same reversed order Save wrote it.
                    savedHash[hashLength + i] = bytes[bytes.Length - 1 - i];
                }

                // 保存されてるHASH以外を配列化
                byte[] targets = new byte[bytes.Length - HASH_SIZE];
                // Payload is everything between the two 16-byte hash halves; a file under 32 bytes
                // throws here and falls back to the backup.
                Array.Copy(bytes, hashLength, targets, 0, targets.Length);

                // Byte -> ハッシュ
                var sha256 = SHA256.Create();
                byte[] hash = sha256.ComputeHash(targets);

                if (checkHash)
                {
                    // ハッシュのチェック
                    bool compareResult = savedHash.Length == hash.Length;
                    if (compareResult == true)
                    {
                        // Every byte is compared even after a mismatch, and the result is read
                        // only at the end.
                        for (int i = 0; i < savedHash.Length; i++)
                        {
                            compareResult &= savedHash[i] == hash[i];
                        }
                    }

                    // 不一致ならバックアップを試みる
                    if (compareResult == false)
                    {
                        return result == LoadState.Success ? LoadFromBackup(file, out dest, checkHash) : LoadState.Fail;
                    }
                }

                // dest is set only once the payload has passed the check or checking is off.
                dest = targets;
            }
            catch (Exception)
            {
                result = result == LoadState.Success ? LoadFromBackup(file, out dest, checkHash) : LoadState.Fail;
            }

            return result;
        }

        // 本体が壊れていた場合のバックアップからのロード
        private static LoadState LoadFromBackup(string file, out byte[] dest, bool checkHash)
        {
            dest = null;
            // Takes the bare name, adds .bak and runs the full Load on it; only a Success from
            // that call counts, and it becomes LoadBackup here.
            string backup = string.Format("{0}.bak", file);
            if (!File.Exists(rFile.GetDocumentFilePath() + backup))
            {
                return LoadState.Fail;
            }
            return Load(backup, out dest, checkHash) == LoadState.Success ? LoadState.LoadBackup : LoadState.Fail;
        }

        /// <summary>
        /// Deletes only the named file, not its .bak copy; errors give false.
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

        private string UTF8ByteArrayToString(byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters);
            return constructedString;
        }

        private Byte[] StringToUTF8ByteArray(String pXmlString)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            Byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }


    }
}
