/*
 * Holds one entry of a resource table and parses the whole table from a data buffer.
 */
namespace Alvanix.rLib
{
    public struct rResourceData
    {
        public string Name;
        public string BindName;
        public bool Compress;
        public rBindType BindType;

        public static rResourceData[] CreateDB(rDataBuffer data)
        {
            rResourceData[] list;
            rBytesConverter converter = new rBytesConverter(data);
            // Skips four leading bytes, then reads an entry count followed by that many records of
            // name, bind name, compress flag and bind type, in that order.
            converter.Seek(4);
            int len = converter.ToInt32();
            list = new rResourceData[len];
            for (int i = 0; i < len; i++)
            {
                list[i].Name = converter.ToUTF8();
                list[i].BindName = converter.ToUTF8();
                list[i].Compress = converter.ToBoolean();
                list[i].BindType = (rBindType)converter.ToInt32();
            }
            return list;
        }
    }
}
