/*
 * Checks rLib's storage and utility code against expected results: binary and XML saves with their
 * backups, the rSerializer and rBytesConverter byte formats, password encryption, replayable
 * random numbers and small integer maths. The file tests call Env.Roots() and then read and write
 * under /Documents. Each one deletes its backup first, so any fallback can only come from a backup
 * the test itself made. Apart from those shared paths on disk, each test builds its own data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Alvanix.rLib;
using Xunit;

namespace rLib.Tests
{
	/// <summary>
	/// Plain object for the XML round trip; Normalize is left empty so it cannot change the Score
	/// and Name the test compares.
	/// </summary>
	public class SaveData : rISaveData
	{
		public int Score;
		public string Name;
		public void Normalize(string version) { }
	}

	public class DataTests
	{
		[Fact]
		public void BinarySaveKeepsASplitHashAndFallsBackToTheBackup()
		{
			Env.Roots();
			byte[] first = Encoding.UTF8.GetBytes("first save");
			byte[] second = Encoding.UTF8.GetBytes("second");
			// Removing a backup from an earlier run means the backup read below can only be the
			// one the second Save makes, holding the first save.
			File.Delete("/Documents/slot.bin.bak");
			Assert.True(rSaveLoad.Save("slot.bin", first));
			// A save adds 32 bytes to the data: "first save" is 10 bytes, so the file is 42 bytes.
			Assert.Equal(first.Length + 32, new FileInfo("/Documents/slot.bin").Length);
			Assert.True(rSaveLoad.Save("slot.bin", second));
			byte[] loaded;
			Assert.Equal(rSaveLoad.LoadState.Success, rSaveLoad.Load("slot.bin", out loaded, true));
			Assert.Equal(second, loaded);

			byte[] raw = File.ReadAllBytes("/Documents/slot.bin");
			// Byte 16 is the first data byte (the unchecked load below returns 's' ^ 0xff first),
			// so 16 bytes come before the data and the other 16 after it; flipping it makes the
			// checked load fall back to the backup.
			raw[16] ^= 0xff;
			File.WriteAllBytes("/Documents/slot.bin", raw);
			Assert.Equal(rSaveLoad.LoadState.LoadBackup, rSaveLoad.Load("slot.bin", out loaded, true));
			Assert.Equal(first, loaded);
			// Passing false skips the check, so the damaged main file still loads as Success,
			// altered byte included.
			Assert.Equal(rSaveLoad.LoadState.Success, rSaveLoad.Load("slot.bin", out loaded, false));
			Assert.Equal((byte)('s' ^ 0xff), loaded[0]);
			// A 10-byte file is shorter than the 32 added bytes alone and is also answered from
			// the backup.
			File.WriteAllBytes("/Documents/slot.bin", new byte[10]);
			Assert.Equal(rSaveLoad.LoadState.LoadBackup, rSaveLoad.Load("slot.bin", out loaded, true));
			Assert.Equal(first, loaded);

			// After Discard the load still comes from the backup, so Discard leaves the .bak copy
			// in place.
			Assert.True(new rSaveLoad().Discard("slot.bin"));
			Assert.Equal(rSaveLoad.LoadState.LoadBackup, rSaveLoad.Load("slot.bin", out loaded, true));
			Assert.Equal(first, loaded);
			// This test writes no backup for short.bin, so a too-short file gives Fail rather than
			// LoadBackup; a file that does not exist gives Fail as well.
			File.WriteAllBytes("/Documents/short.bin", new byte[10]);
			Assert.Equal(rSaveLoad.LoadState.Fail, rSaveLoad.Load("short.bin", out loaded, true));
			Assert.Equal(rSaveLoad.LoadState.Fail, rSaveLoad.Load("never.bin", out loaded, true));
		}

		[Fact]
		public void XmlSaveLoadsTheObjectOrItsUnderscoreBackup()
		{
			Env.Roots();
			var xml = new rSaveLoadXml<SaveData>();
			// The XML backup is the file name with an underscore appended; deleting it first makes
			// the first saved object the only one that can be in it.
			File.Delete("/Documents/save.xml_");
			Assert.True(xml.Save("save.xml", new SaveData { Score = 1, Name = "one" }));
			Assert.True(xml.Save("save.xml", new SaveData { Score = 2, Name = "two" }));
			SaveData loaded = xml.Load("save.xml");
			Assert.Equal(2, loaded.Score);
			Assert.Equal("two", loaded.Name);

			// An empty main file falls back to the backup, which the second Save left holding
			// "one".
			File.WriteAllBytes("/Documents/save.xml", new byte[0]);
			Assert.Equal("one", xml.Load("save.xml").Name);
			// A truncated document is expected to load as null rather than from the backup.
			File.WriteAllText("/Documents/save.xml", "<SaveData><Score>");
			Assert.Null(xml.Load("save.xml"));
			// After Save, Discard and deleting the backup there is nothing left to load, so Load
			// returns null.
			Assert.True(xml.Save("save.xml", new SaveData { Score = 3, Name = "three" }));
			Assert.True(xml.Discard("save.xml"));
			File.Delete("/Documents/save.xml_");
			Assert.Null(xml.Load("save.xml"));
		}

		/// <summary>
		/// Serialize writes the rISerializable part first (the test reads Version back from it) and
		/// then Value; Deserialize must read in that same order or Value would take the wrong
		/// bytes.
		/// </summary>
		class Item : rISerializable
		{
			public short Version { get; set; }
			public int Value;
			public void Serialize(Stream dest) { rSerializer.Serialize(dest, this); rSerializer.Serialize(dest, Value); }
			public void Deserialize(Stream src) { rSerializer.Deserialize(src, this); Value = rSerializer.DeserializeInt32(src); }
		}

		[Fact]
		public void SerializerWritesValuesThatReadBack()
		{
			// Every value is read back below in this order with the matching Deserialize method; a
			// read out of order would misread all that follow.
			var stream = new MemoryStream();
			rSerializer.Serialize(stream, -5);
			rSerializer.Serialize(stream, 1L << 40);
			rSerializer.Serialize(stream, (short)-3);
			rSerializer.Serialize(stream, (byte)200);
			rSerializer.Serialize(stream, 4000000000u);
			rSerializer.Serialize(stream, (ushort)65000);
			rSerializer.Serialize(stream, (sbyte)-7);
			rSerializer.Serialize(stream, true);
			rSerializer.Serialize(stream, "日本 text");
			// A null string must come back as null, not as an empty string.
			rSerializer.Serialize(stream, (string)null);
			rSerializer.Serialize(stream, new[] { 1, -2, 3 });
			rSerializer.Serialize(stream, new short[] { -4, 5 });
			rSerializer.Serialize(stream, new sbyte[] { -1, 2 });
			rSerializer.Serialize(stream, new byte[] { 255, 0, 7 });
			var bits = new[] { true, false, true, true, false, false, false, false, true, true };
			rSerializer.Serialize(stream, bits);
			rSerializer.Serialize(stream, new[] { "a", null, "c" });
			// The null element of the list must come back as null.
			rSerializer.Serialize(stream, new List<Item> { new Item { Version = 2, Value = 9 }, null });

			stream.Position = 0;
			Assert.Equal(-5, rSerializer.DeserializeInt32(stream));
			Assert.Equal(1L << 40, rSerializer.DeserializeInt64(stream));
			Assert.Equal(-3, rSerializer.DeserializeInt16(stream));
			Assert.Equal(200, rSerializer.DeserializeUInt8(stream));
			Assert.Equal(4000000000u, rSerializer.DeserializeUInt32(stream));
			Assert.Equal(65000, rSerializer.DeserializeUInt16(stream));
			Assert.Equal(-7, rSerializer.DeserializeInt8(stream));
			Assert.True(rSerializer.DeserializeBool(stream));
			Assert.Equal("日本 text", rSerializer.DeserializeString(stream));
			Assert.Null(rSerializer.DeserializeString(stream));
			// A five-element array is passed in, and only the first three entries are compared
			// because the stream holds three.
			Assert.Equal(new[] { 1, -2, 3 }, rSerializer.Deserialize(stream, new int[5]).Take(3));
			// Passing null for the array still returns the stored contents.
			Assert.Equal(new short[] { -4, 5 }, rSerializer.Deserialize(stream, (short[])null));
			Assert.Equal(new sbyte[] { -1, 2 }, rSerializer.Deserialize(stream, (sbyte[])null));
			Assert.Equal(new byte[] { 255, 0, 7 }, rSerializer.Deserialize(stream, (byte[])null));
			Assert.Equal(bits, rSerializer.Deserialize(stream, (bool[])null));
			Assert.Equal(new[] { "a", null, "c" }, rSerializer.Deserialize(stream, (string[])null));
			List<Item> items = rSerializer.Deserialize<Item>(stream).ToList();
			Assert.Equal(2, items[0].Version);
			Assert.Equal(9, items[0].Value);
			Assert.Null(items[1]);
			// Ending exactly at the stream's length shows that each read used up exactly the bytes
			// its write produced.
			Assert.Equal(stream.Length, stream.Position);

			// A string that runs to the end of the stream without its terminator ends there.
			var ends = System.Threading.Tasks.Task.Run(() => new[] {
				rSerializer.DeserializeString(new MemoryStream(Encoding.UTF8.GetBytes("ab"))),
				rBytesConverter.ToUTF8ByPos(new MemoryStream(new byte[16].Concat(Encoding.UTF8.GetBytes("cd")).ToArray())) });
			// The reads run on a task with a 5-second wait, so a read that never stops fails this
			// assert instead of hanging the test run.
			Assert.True(ends.Wait(5000), "the read did not end");
			// ToUTF8ByPos is given 16 zero bytes before "cd" and is expected to return "cd" with a
			// trailing NUL character.
			Assert.Equal(new[] { "ab", "cd\0" }, ends.Result);
		}

		[Fact]
		public void BytesConverterReadsWithACursor()
		{
			var bytes = new List<byte> { 0xEE, 0xEE };
			bytes.AddRange(BitConverter.GetBytes(70000));
			bytes.AddRange(BitConverter.GetBytes((short)-2));
			bytes.AddRange(BitConverter.GetBytes(1.5f));
			bytes.AddRange(Encoding.UTF8.GetBytes("abc\0xyz"));
			bytes.AddRange(new byte[] { 0x93, 0xFA, 0x96, 0x7B, 0 });
			bytes.Add(1);

			// The window starts at offset 2, past the two 0xEE bytes, so the first Int32 is 70000
			// and Seek(0) returns to it.
			var reader = new rBytesConverter(new rDataBuffer(bytes.ToArray(), 2, bytes.Count - 2));
			Assert.Equal(70000, reader.ToInt32());
			Assert.Equal(-2, reader.ToInt16());
			Assert.Equal(1.5f, reader.ToSingle());
			// ToUTF8 stops at the NUL and moves past it, since the fixed three-byte read that
			// follows gets "xyz".
			Assert.Equal("abc", reader.ToUTF8());
			Assert.Equal("xyz", reader.ToUTF8ByFix(3));
			// Five fixed bytes, the last of them zero, are expected to read as the Shift-JIS text
			// in the assert; the final 1 then reads as true.
			Assert.Equal("日本", reader.ToSJisByFix(5));
			Assert.True(reader.ToBoolean());
			reader.Seek(0);
			Assert.Equal(70000, reader.ToInt32());
			// After one Int32 the cursor is at 4; adding 1000 would run past the end and is
			// expected to leave it there, so the next Int16 is still -2.
			reader.SeekAdd(1000);
			Assert.Equal(-2, reader.ToInt16());

			// 70000 is 0x00011170, stored little-endian as 70 11 01 00; offset 1 and length 2 give
			// 11 01, so bytes holds only the window.
			Assert.Equal(new byte[] { 0x11, 0x01 }, new rDataBuffer(BitConverter.GetBytes(70000), 1, 2).bytes);
		}

		[Fact]
		public void EncryptionRoundTripsWithThePassword()
		{
			byte[] data = Encoding.UTF8.GetBytes("the secret data of a save file");
			byte[] sealedData = rEncryption.Encrypt(data, "password");
			// Only the first data.Length bytes are compared, because the sealed output may be
			// longer than the input.
			Assert.NotEqual(data, sealedData.Take(data.Length));
			Assert.Equal(data, rEncryption.Decrypt(sealedData, "password"));
			// Encrypting with offset 4 seals only the bytes from index 4 on, so decryption returns
			// data without its first four bytes.
			Assert.Equal(data.Skip(4), rEncryption.Decrypt(rEncryption.Encrypt(data, 4, "pw"), "pw"));
			byte[] wrong = null;
			// A wrong password may throw CryptographicException or return other bytes; either way
			// wrong must differ from data, and it stays null if the call throws.
			try { wrong = rEncryption.Decrypt(sealedData, "other"); }
			catch (CryptographicException) { }
			Assert.NotEqual(data, wrong);
		}

		[Fact]
		public void RandomReplaysFromSeedAndNumberAndChoosesByOdds()
		{
			var random = new rRandom(42);
			var drawn = new[] { random.Next(), random.Next(), random.Next(), random.Next() };
			// Number counts the draws made from the seed: four Next calls give 4.
			Assert.Equal(4, random.Number);
			// Starting at number 3 skips three draws, so its first Next equals the fourth original
			// draw.
			var replay = new rRandom(42, 3);
			Assert.Equal(3, replay.Number);
			Assert.Equal(drawn[3], replay.Next());
			replay.Reset(42, 1);
			Assert.Equal(drawn[1], replay.Next());

			var seen = new HashSet<int>();
			for (int i = 0; i < 200; i++)
			{
				// Weights 0, 5 and 0 leave index 1 as the only choice with any chance, so it is
				// picked every time.
				Assert.Equal(1, random.Choice(0, 5, 0));
				// Next(1, 3) includes both bounds: 200 draws are expected to hit 1, 2 and 3.
				seen.Add(random.Next(1, 3));
			}
			Assert.Equal(new[] { 1, 2, 3 }, seen.OrderBy(x => x));

			random.Next();
			random.Choice(1, 2, 3);
			random.Next(1, 6);
			// Resuming from Seed and Number after Next, Choice and a bounded Next matches the
			// original, so Number counts the draws those calls make too.
			var resumed = new rRandom(random.Seed, random.Number);
			Assert.Equal(random.Next(), resumed.Next());
			Assert.Equal(random.Next(1, 6), resumed.Next(1, 6));
			float f = random.NextFloat();
			Assert.True(0 <= f && f < 1);
		}

		[Fact]
		public void SmallMathsClampsPicksAndTestsIntRects()
		{
			Assert.Equal(3, rMath.Clamp(5, 0, 3));
			Assert.Equal(0, rMath.Clamp(-1, 0, 3));
			Assert.Equal(2, rMath.Clamp(2, 0, 3));
			Assert.Equal(7, rMath.Max(1, 7, 3));
			Assert.Equal(-1f, rMath.Min(1f, -1f, 3f));
			var rect = new rRecti(0, 0, 10, 10);
			Assert.True(rect.IsInside(9, 9));
			// x 10 is the right edge, which right reports as 10, and it lies outside, so IsInside
			// covers 0 to 9.
			Assert.False(rect.IsInside(10, 5));
			Assert.False(rect.Contains(new rVector2i(5, -1)));
			Assert.Equal(10, rect.right);
			Assert.True(new rVector2i(1, 2) == new rVector2i(1, 2));
			Assert.NotEqual(new rVector2i(1, 2), new rVector2i(2, 1));
		}
	}
}
