/*
 * Writes values to a Stream in a compact binary form and reads them back in the same order, with
 * no field names or types. Numbers use BitConverter bytes of their own width, strings are UTF-8
 * ending in a 0 byte, and arrays and lists start with a 2-byte count. Reads go through
 * rBytesConverter's static stream readers, so each Deserialize call must match the Serialize call
 * that wrote that spot.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Alvanix.rLib;

namespace Alvanix.rLib
{
    public class rSerializer
    {
        public rSerializer()
        {
        }

        #region "Serialize"
        public static void Serialize(System.IO.Stream dest, rISerializable s)
        {
            // Writes just a 2-byte version, which Deserialize reads back as a 16-bit value.
            dest.Write(BitConverter.GetBytes(s.Version), 0, 2);
        }
        
        // 文字列用
        public static void Serialize(System.IO.Stream dest, string s)
        {
            // Null and empty both come out as a lone 0 byte, and DeserializeString returns null
            // for either.
            if (s == null)
            {
                dest.WriteByte(0);
                return;
            }

            var buf = System.Text.Encoding.UTF8.GetBytes(s);
            dest.Write(buf, 0, buf.Length);
            dest.WriteByte(0);
        }

        // 数字系
        public static void Serialize(System.IO.Stream dest, int v)
        {
            dest.Write(BitConverter.GetBytes(v), 0, 4);
        }

        public static void Serialize(System.IO.Stream dest, long v)
        {
            dest.Write(BitConverter.GetBytes(v), 0, 8);
        }

        public static void Serialize(System.IO.Stream dest, short v)
        {
            dest.Write(BitConverter.GetBytes(v), 0, 2);
        }

        public static void Serialize(System.IO.Stream dest, byte v)
        {
            dest.WriteByte(v);
        }

        public static void Serialize(System.IO.Stream dest, uint v)
        {
            dest.Write(BitConverter.GetBytes(v), 0, 4);
        }

        public static void Serialize(System.IO.Stream dest, ushort v)
        {
            dest.Write(BitConverter.GetBytes(v), 0, 2);
        }

        public static void Serialize(System.IO.Stream dest, sbyte v)
        {
            dest.WriteByte((byte)v);
        }

        // 論理値用 - 1byte
        public static void Serialize(System.IO.Stream dest, bool v)
        {
            dest.WriteByte((byte)(v ? 1 : 0));
        }
        
        // 列挙可能
        public static void Serialize<T>(System.IO.Stream dest, IEnumerable<T> list)
            where T : rISerializable
        {
            // The list is walked twice, once to count and once to write, so it must yield the same
            // items both times.
            short count = 0;

            if (list != null)
            {
                foreach (T i in list)
                {
                    ++count;
                }
            }

            // The count is written as 2 bytes; each item then gets a flag byte, 1 followed by its
            // data or 0 for a null item.
            dest.Write(BitConverter.GetBytes(count), 0, 2);

            if (list != null)
            {
                foreach (T i in list)
                {
                    rISerializable e = i;
                    if (e != null)
                    {
                        dest.WriteByte(1);
                        e.Serialize(dest);
                    }
                    else
                    {
                        dest.WriteByte(0);
                    }
                }
            }
        }

        public static void Serialize(System.IO.Stream dest, int[] list)
        {
            // A null array writes a count of 0 and no values.
            Serialize(dest, list, (list != null ? list.Length : 0));
        }

        public static void Serialize(System.IO.Stream dest, int[] list,int length)
        {
            // Only the first 2 bytes of the 4-byte int encoding are written, to match the 16-bit
            // count the readers expect; length must not exceed the array's length.
            dest.Write(BitConverter.GetBytes(length), 0, 2);

            if (list != null)
            {
                for(var i = 0;i < length ;i ++){
                    dest.Write(BitConverter.GetBytes(list[i]), 0, 4);
                }
            }
        }

        public static void Serialize(System.IO.Stream dest, short[] list)
        {
            dest.Write(BitConverter.GetBytes(list != null ? list.Length : 0), 0, 2);

            if (list != null)
            {
                foreach (var a in list)
                {
                    dest.Write(BitConverter.GetBytes(a), 0, 2);
                }
            }
        }

        public static void Serialize(System.IO.Stream dest, sbyte[] list)
        {
            dest.Write(BitConverter.GetBytes(list != null ? list.Length : 0), 0, 2);

            if (list != null)
            {
                foreach (var a in list)
                {
                    // One byte per element: the first byte of the value's short encoding.
                    dest.Write(BitConverter.GetBytes((short)a), 0, 1);
                }
            }
        }

        public static void Serialize(System.IO.Stream dest, byte[] list)
        {
            // Same layout as the sbyte overload: a 2-byte count, then one byte per element.
            dest.Write(BitConverter.GetBytes(list != null ? list.Length : 0), 0, 2);

            if (list != null)
            {
                foreach (var a in list)
                {
                    dest.Write(BitConverter.GetBytes((short)a), 0, 1);
                }
            }
        }

        // リストの論理値を圧縮済みbinaryでの保存 - [2byte + n]
        // 0xff -> 11111111 で保存
        public static void Serialize(System.IO.Stream dest, bool[] list)
        {
            dest.Write(BitConverter.GetBytes(list != null ? list.Length : 0), 0, 2);

            if (list == null)
            {
                list = new bool[0];
            }

            System.Collections.BitArray bitTable = new System.Collections.BitArray(list);
            // Bits are packed eight to a byte, element i in bit i mod 8 of byte i / 8. Ten flags
            // need (10 - 1) / 8 + 1 = 2 bytes, and an empty or null array still writes one zero
            // byte, since (0 - 1) / 8 is 0 in integer division.
            byte[] byteTable = new byte[(list.Length - 1) / 8 + 1];
            bitTable.CopyTo(byteTable, 0);
            dest.Write(byteTable, 0, byteTable.Length);
        }

        public static void Serialize(System.IO.Stream dest, string[] list)
        {
            // Each string carries its own 0 terminator after the 2-byte count.
            dest.Write(BitConverter.GetBytes(list != null ? list.Length : 0), 0, 2);

            if (list != null)
            {
                foreach (var a in list)
                {
                    Serialize(dest, a);
                }
            }
        }
        #endregion

        #region "Deserialize"
        public static void Deserialize(System.IO.Stream src, rISerializable s)
        {
            byte[] buf = new byte[2];
            src.Read(buf, 0, 2);
            s.Version = BitConverter.ToInt16(buf, 0);
        }
        /// <summary>
        /// These readers share rBytesConverter's single scratch buffer.
        /// </summary>
        public static long DeserializeInt64(System.IO.Stream src)
        {
            return rBytesConverter.ToInt64(src);
        }

        public static Int32 DeserializeInt32(System.IO.Stream src)
        {
            return rBytesConverter.ToInt32(src);
        }

        public static short DeserializeInt16(System.IO.Stream src)
        {
            return rBytesConverter.ToInt16(src);
        }

        public static sbyte DeserializeInt8(System.IO.Stream src)
        {
            return rBytesConverter.ToInt8(src);
        }

        public static UInt32 DeserializeUInt32(System.IO.Stream src)
        {
            return rBytesConverter.ToUInt32(src);
        }

        public static ushort DeserializeUInt16(System.IO.Stream src)
        {
            return rBytesConverter.ToUInt16(src);
        }
        public static byte DeserializeUInt8(System.IO.Stream src)
        {
            return rBytesConverter.ToUInt8(src);
        }

        public static bool DeserializeBool(System.IO.Stream src)
        {
            // Any nonzero byte reads as true.
            return rBytesConverter.ToInt8(src) == 0 ? false : true;
        }

        public static string DeserializeString(System.IO.Stream src)
        {
            string result = rBytesConverter.ToUTF8(src);
            // An empty read comes back as null, so a null written by Serialize round-trips as
            // null.
            return result.Length > 0 ? result : null;
        }

        public static int[] Deserialize(System.IO.Stream src, int[] list)
        {
            short s = rBytesConverter.ToInt16(src);
            // A passed array that is long enough is reused and returned, and entries past the
            // stored count keep their old values, so the array's length can exceed the number of
            // values read.
            if (list == null || list.Length < s)
            {
                list = new int[s];
            }
            else
            {
                Array.Clear(list, 0, s);
            }

            for (var i = 0; i < s; i++)
            {
                // Each value takes 4 bytes, matching the int array writer.
                list[i] = rBytesConverter.ToInt32(src);
            }

            return list;
        }

        public static short[] Deserialize(System.IO.Stream src, short[] list)
        {
            short s = rBytesConverter.ToInt16(src);
            if (list == null || list.Length < s)
            {
                list = new short[s];
            }
            else
            {
                Array.Clear(list, 0, s);
            }

            for (var i = 0; i < s; i++)
            {
                list[i] = rBytesConverter.ToInt16(src);
            }

            return list;
        }

        public static sbyte[] Deserialize(System.IO.Stream src, sbyte[] list)
        {
            short s = rBytesConverter.ToInt16(src);
            if (list == null || list.Length < s)
            {
                list = new sbyte[s];
            }
            else
            {
                Array.Clear(list, 0, s);
            }

            for (var i = 0; i < s; i++)
            {
                list[i] = rBytesConverter.ToInt8(src);
            }

            return list;
        }

        public static byte[] Deserialize(System.IO.Stream src, byte[] list)
        {
            short s = rBytesConverter.ToInt16(src);
            if (list == null || list.Length < s)
            {
                list = new byte[s];
            }
            else
            {
                Array.Clear(list, 0, s);
            }

            for (var i = 0; i < s; i++)
            {
                list[i] = rBytesConverter.ToUInt8(src);
            }

            return list;
        }

        public static bool[] Deserialize(System.IO.Stream src, bool[] list)
        {
            short s = rBytesConverter.ToInt16(src);
            if (list == null || list.Length < s)
            {
                list = new bool[s];
            }
            else
            {
				Array.Clear(list, 0, s);
            }

            // Reads the same (s - 1) / 8 + 1 bytes the writer produced, one zero byte when s is 0,
            // then unpacks the first s bits.
            byte[] byteTable = new byte[(s - 1) / 8 + 1];
            for (int i = 0; i < byteTable.Length; i++)
            {
                byteTable[i] = rBytesConverter.ToUInt8(src);
            }

            System.Collections.BitArray bitTable = new System.Collections.BitArray(byteTable);

            for (int i = 0; i < s; i++)
            {
                list[i] = bitTable[i];
            }

            return list;
        }

        public static string[] Deserialize(System.IO.Stream src, string[] list)
        {
            short s = rBytesConverter.ToInt16(src);
            if (list == null || list.Length < s)
            {
                list = new string[s];
            }
            else
            {
                Array.Clear(list, 0, s);
            }

            for (var i = 0; i < s; i++)
            {
                // A null or empty string written in the array reads back as null.
                list[i] = DeserializeString(src);
            }

            return list;
        }

        /// <summary>
        /// An iterator: nothing is read until the result is enumerated, and it must be enumerated
        /// fully and only once, in step with the stream, before other reads follow.
        /// </summary>
        public static IEnumerable<T> Deserialize<T>(System.IO.Stream src)
            where T : rISerializable, new()
        {
            var count = rBytesConverter.ToInt16(src);
            for (var i = 0; i < count; i++)
            {
                // A nonzero flag means an item follows.
                if (rBytesConverter.ToBoolean(src))
                {
                    var result = default(T);
                    // default(T) is null for class types, so a new T is made; for a struct it is
                    // the zero value, which is then filled in.
                    if (result == null)
                    {
                        result = new T();
                    }
                    result.Deserialize(src);
                    yield return result;
                }
                else
                {
                    // A 0 flag yields default(T), which is null for class types, mirroring how
                    // Serialize wrote null items.
                    yield return default(T);
                }
            }
        }

		/// <summary>
		/// Hands the stream to the given reader, for types without a Deserialize overload here.
		/// </summary>
		public static T Deserialize<T>(System.IO.Stream src, Func<System.IO.Stream, T> deserialize)
		{ 
			return deserialize.Invoke(src);
		}

		/// <summary>
		/// Reads the same count-and-flag layout that the IEnumerable Serialize writes, with the
		/// given reader for each present item; like the overload above, it reads lazily.
		/// </summary>
		public static IEnumerable<T> DeserializeList<T>(System.IO.Stream src, Func<System.IO.Stream, T> deserialize)
		{ 
			var count = rBytesConverter.ToInt16(src);
            for (var i = 0; i < count; i++)
            {
                if (rBytesConverter.ToBoolean(src))
                {
					yield return deserialize.Invoke(src);
                }
                else
                {
                    yield return default(T);
                }
            }
		}
        #endregion
    }
}
