/*
 * Keeps a registry of resource tables. Each table is stored under the name it was added with, and
 * each entry is indexed by its own Name together with a number that counts earlier entries sharing
 * its bind name. GetData looks entries up by name, or by table name and index, and Remove drops a
 * table with all of its entries. Initialize registers the file and bind file factories with
 * rResourceManager.
 */
using System;
using System.Collections.Generic;

namespace Alvanix.rLib
{
    public class rResourceFileManager : IDisposable
    {
        private Dictionary<string, rResourceData[]> _sourceDic = new Dictionary<string, rResourceData[]>();
        private Dictionary<string, ResDataAndBindNo> _resDataDic = new Dictionary<string, ResDataAndBindNo>();

        private static rResourceFileManager _sInstance;
        /// <summary>
        /// シングルトンインスタンス
        /// </summary>
        public static rResourceFileManager I
        {
            get
            {
                if (_sInstance == null)
                    _sInstance = new rResourceFileManager();

                return _sInstance;
            }
        }

        public void Initialize(string rootDir)
        {
            rResourceFileFactory.CreateInstance(rootDir);
            rResourceManager.I.AddFactory<rResourceFile>(rResourceFileFactory.I);

            rBindFileFactory.CreateInstance(rootDir);
            rResourceManager.I.AddFactory<rBindFile>(rBindFileFactory.I);
        }

        public void Dispose()
        {

        }

        public ResDataAndBindNo GetData(string name)
        {
            ResDataAndBindNo ret;
            // A missing name yields the default value, with null strings and bindNo 0.
            _resDataDic.TryGetValue(name, out ret);
            return ret;
        }
        public ResDataAndBindNo GetData(int id, string manageName)
        {
            rResourceData[] list;
            if (_sourceDic.TryGetValue(manageName, out list))
            {
                // An index past the end, or a name no longer registered, also gives the default
                // value.
                if (id < list.Length)
                {
                    ResDataAndBindNo data;
                    if (_resDataDic.TryGetValue(list[id].Name, out data))
                    {
                        return data;
                    }
                }
            }
            return new ResDataAndBindNo();
        }

        public int Add(rResourceData[] resList, string name)
        {
            if (resList == null) return 0;

            // Dictionary.Add throws if this table name, or below any entry name, is already
            // registered.
            _sourceDic.Add(name, resList);

            Dictionary<string, int> work = new Dictionary<string, int>();
            foreach (rResourceData data in resList)
            {
                ResDataAndBindNo addData;
                addData.data = data;
                addData.bindNo = 0;
                // Numbering restarts with every call: three entries with the same bind name get
                // bindNo 0, 1 and 2, because the first stores 1 in work and each later one takes
                // the stored value and increments it.
                if (work.ContainsKey(data.BindName))
                {
                    addData.bindNo = work[data.BindName]++;
                }
                else
                {
                    work.Add(data.BindName, 1);
                }
                _resDataDic.Add(data.Name, addData);
            }
            return resList.Length;
        }

        public bool Remove(string name)
        {
            bool ret = false;
            rResourceData[] list = null;
            if (_sourceDic.TryGetValue(name, out list))
            {
                foreach (rResourceData datas in list)
                {
                    _resDataDic.Remove(datas.Name);
                }
                _sourceDic.Remove(name);
                ret = true;
            }
            return ret;
        }
    }
}
