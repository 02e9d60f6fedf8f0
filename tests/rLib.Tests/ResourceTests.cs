/*
 * Exercises the resource layer: reference-counted Get, Set and Free in rResourceManager, freeing
 * by group and through rResourceTag, and rResourceFile entries served from through, cat and zip
 * archives. It also covers rFile reads done at once, queued or stepped by an iterator, the
 * rSimpleTask priority runner, and rSoundManager playback. A factory registered once in the static
 * constructor records each Destroy as name@group, so a test can tell factory-made resources from
 * objects handed in with Set. The manager is one shared instance, so the tests keep their names
 * and groups apart. Env.FileSystem must run before any file, archive or sound work so that the
 * file manager and task runner exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using Alvanix.rLib;
using Sce.PlayStation.Core.Audio;
using Xunit;

namespace rLib.Tests
{
	public class ResourceTests
	{
		/// <summary>
		/// Counts Dispose calls, so an assert can show the moment the manager really released an
		/// instance rather than only dropping a reference.
		/// </summary>
		class Held : IDisposable
		{
			public int Disposed;
			public void Dispose() { Disposed++; }
		}

		class HeldFactory : rIResourceFactory<Held>
		{
			public readonly List<string> Destroyed = new List<string>();
			/// <summary>
			/// A name starting with "none" yields null, which lets a test check that Get passes a
			/// failed creation back as null.
			/// </summary>
			public Held Create(string name, string group) { return name.StartsWith("none") ? null : new Held(); }
			/// <summary>
			/// Records each release of a factory-made resource. The Set case in the first test
			/// shows that values registered with Set never reach it.
			/// </summary>
			public void Destroy(object data, string name, string group) { Destroyed.Add(name + "@" + group); }
		}

		private static readonly HeldFactory Factory = new HeldFactory();

		/// <summary>
		/// The static constructor runs before any test in the class touches Factory, so every
		/// Get&lt;Held&gt; below has a factory to call.
		/// </summary>
		static ResourceTests()
		{
			rResourceManager.I.AddFactory<Held>(Factory);
		}

		[Fact]
		public void GetCountsReferencesAndFreesThroughTheFactory()
		{
			var manager = rResourceManager.I;
			Held a = manager.Get<Held>("a", "g1");
			// A second Get of the same name and group returns the same instance and raises its
			// count to two, which is why two Frees follow.
			Assert.Same(a, manager.Get<Held>("a", "g1"));
			Assert.True(manager.Find<Held>("a"));
			Assert.Null(manager.Get<Held>("none", "g1"));
			// The first Free only drops the count from 2 to 1, so the object stays alive with
			// Disposed still 0.
			manager.Free<Held>("a", "g1");
			Assert.Equal(0, a.Disposed);
			manager.Free<Held>("a", "g1");
			Assert.Equal(1, a.Disposed);
			Assert.Contains("a@g1", Factory.Destroyed);
			Assert.False(manager.Find<Held>("a"));
			// Freeing a name that is no longer held returns false rather than throwing.
			Assert.False(manager.Free<Held>("a", "g1"));

			var set = new Held();
			// Set hands an existing object to the manager and returns it. A second Set under a
			// name already taken returns null and leaves the first object in place.
			Assert.Same(set, manager.Set("s", set, "g1", false));
			Assert.Null(manager.Set("s", new Held(), "g1", false));
			// Freeing a value registered with Set disposes it but skips the factory's Destroy.
			manager.Free<Held>("s", "g1");
			Assert.Equal(1, set.Disposed);
			Assert.DoesNotContain("s@g1", Factory.Destroyed);
		}

		[Fact]
		public void GroupsAndTagsFreeWhatTheyTook()
		{
			var manager = rResourceManager.I;
			Held b = manager.Get<Held>("b", "g2");
			// b is taken twice in g2, so FreeGroup counts three releases (b, b and c) yet disposes
			// b only once.
			manager.Get<Held>("b", "g2");
			Held c = manager.Get<Held>("c", "g2");
			var tag = new rResourceTag("g3");
			// The tag takes its resources under group g3. Suppressing finalization keeps a
			// collection during the test from running the tag's finalizer.
			GC.SuppressFinalize(tag);
			Held d = tag.Get<Held>("d");
			Assert.Equal(3, manager.FreeGroup("g2"));
			Assert.Equal(1, b.Disposed);
			Assert.Equal(1, c.Disposed);
			// A group that has already been emptied frees nothing and returns 0.
			Assert.Equal(0, manager.FreeGroup("g2"));

			// d survived FreeGroup("g2") because the tag holds it under g3. Tag.Free releases
			// exactly that one reference.
			Assert.Equal(1, tag.Free());
			Assert.Equal(1, d.Disposed);
			var grouped = new rResourceTag("g4");
			GC.SuppressFinalize(grouped);
			Held e = grouped.Get<Held>("e");
			// What a tag took can also be freed from the manager by the tag's group name.
			Assert.Equal(1, manager.FreeGroup("g4"));
			Assert.Equal(1, e.Disposed);

			// shared is held once by group keep and once by each scene tag, three references in
			// all. Freeing scene drops two and leaves it findable, and keep's single release then
			// disposes it.
			Held shared = manager.Get<Held>("shared", "keep");
			foreach (var sceneTag in new[] { new rResourceTag("scene"), new rResourceTag("scene") })
			{
				GC.SuppressFinalize(sceneTag);
				sceneTag.Get<Held>("shared");
			}
			Assert.Equal(2, manager.FreeGroup("scene"));
			Assert.True(manager.Find<Held>("shared"));
			Assert.Equal(1, manager.FreeGroup("keep"));
			Assert.Equal(1, shared.Disposed);
		}

		/// <summary>Writes a DB as rResourceData.CreateDB reads it and an archive of each bind type.</summary>
		private static string[] WriteArchives(string dir)
		{
			// A through entry serves the file unchanged, so reading it yields THROUGH.
			Env.Content(dir + "/through.dat", Encoding.UTF8.GetBytes("THROUGH"));

			byte[] first = Encoding.UTF8.GetBytes("first");
			// Only the second cat entry is deflate-compressed, and its DB row (c1) is the only one
			// with the flag set. Reading c1 is expected to give "second second".
			var packed = new MemoryStream();
			using (var deflate = new DeflateStream(packed, CompressionMode.Compress))
				deflate.Write(Encoding.UTF8.GetBytes("second second"));
			byte[] second = packed.ToArray();
			var cat = new MemoryStream();
			var w = new BinaryWriter(cat);
			// The cat layout written here is a 4-byte tag, the entry count, then an offset and
			// length per entry, then the data. The header is 4 + 4 + 2 × 8 = 24 bytes, so first
			// starts at 24 and second at 24 + 5 = 29.
			w.Write(Encoding.ASCII.GetBytes("CAT0"));
			w.Write(2);
			w.Write(24); w.Write(first.Length);
			w.Write(24 + first.Length); w.Write(second.Length);
			w.Write(first);
			w.Write(second);
			Env.Content(dir + "/cat.bin", cat.ToArray());

			var zip = new MemoryStream();
			// leaveOpen true keeps zip usable after the archive is disposed. Disposing the archive
			// completes the zip before ToArray copies it.
			using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
			{
				foreach (string n in new[] { "zip-a", "zip-b" })
					using (var s = archive.CreateEntry(n).Open())
						s.Write(Encoding.UTF8.GetBytes(n));
			}
			Env.Content(dir + "/zip.zip", zip.ToArray());

			var db = new MemoryStream();
			w = new BinaryWriter(db);
			// Each DB row holds the resource name and the file path as NUL-terminated UTF-8, then
			// a bool flag, then the bind type as an int. Names get dir prepended with no slash
			// (arc1 + c0 = arc1c0), while paths get a slash (arc1/cat.bin).
			w.Write(Encoding.ASCII.GetBytes("RDB0"));
			var rows = new[] { new object[] { "t", "through.dat", false, rBindType.Through }, new object[] { "c0", "cat.bin", false, rBindType.Cat },
			                   new object[] { "c1", "cat.bin", true, rBindType.Cat }, new object[] { "z0", "zip.zip", false, rBindType.Zip },
			                   new object[] { "z1", "zip.zip", false, rBindType.Zip } };
			w.Write(rows.Length);
			var names = new List<string>();
			foreach (object[] row in rows)
			{
				names.Add(dir + row[0]);
				w.Write(Encoding.UTF8.GetBytes(dir + row[0] + "\0" + dir + "/" + row[1] + "\0"));
				w.Write((bool)row[2]);
				w.Write((int)(rBindType)row[3]);
			}
			// Parsing the bytes and adding the list under dir is what makes these names resolvable
			// as rResourceFile through the manager.
			rResourceData[] list = rResourceData.CreateDB(db.ToArray());
			rResourceFileManager.I.Add(list, dir);
			return names.ToArray();
		}

		[Fact]
		public void ArchivesServeThroughCatAndZipResourcesNowAndInTheBackground()
		{
			Env.FileSystem();
			// Both managers are initialized before WriteArchives registers the DB.
			rResourceManager.I.Initialize("");
			rResourceFileManager.I.Initialize("");
			string[] names = WriteArchives("arc1");
			var expected = new[] { "THROUGH", "first", "second second", "zip-a", "zip-b" };

			for (int i = 0; i < names.Length; i++)
			{
				// Each entry is read synchronously, and expected holds its text at the same index.
				rResourceFile now = rResourceManager.I.Get<rResourceFile>(names[i], "arc");
				Assert.True(now.ReadAllWait());
				Assert.Equal(expected[i], now.text);
			}
			// An entry fetched by index under arc1 and c1 fetched by name share one Parent object,
			// so entries of one archive share one bind file.
			Assert.Same(rResourceManager.I.Get<rResourceFile>(1, "arc1", "arc").Parent, rResourceManager.I.Get<rResourceFile>("arc1c1", "arc").Parent);
			// There are seven releases: five from the loop and two from the line above. The bind
			// file is not among them, yet it is gone once its entries are freed.
			Assert.Equal(7, rResourceManager.I.FreeGroup("arc"));
			Assert.False(rResourceManager.I.Find<rBindFile>("arc1/cat.bin"));

			// c0 in sceneA and c1 in common share cat.bin. Freeing sceneA must not close the
			// archive while common's entry still reads from it, and freeing common then releases
			// it.
			rResourceManager.I.Get<rResourceFile>(names[1], "sceneA");
			rResourceFile common = rResourceManager.I.Get<rResourceFile>(names[2], "common");
			rResourceManager.I.FreeGroup("sceneA");
			Assert.True(common.ReadAllWait());
			Assert.Equal("second second", common.text);
			rResourceManager.I.FreeGroup("common");
			Assert.False(rResourceManager.I.Find<rBindFile>("arc1/cat.bin"));

			var tag = new rResourceTag("arc-bg");
			GC.SuppressFinalize(tag);
			var files = new List<rResourceFile>();
			foreach (string name in names)
			{
				rResourceFile file = tag.Get<rResourceFile>(name);
				// ReadAll only starts the read and returns true. isReady turns true later in the
				// background, hence the wait below.
				Assert.True(file.ReadAll());
				files.Add(file);
			}
			Env.WaitUntil(() => files.TrueForAll(f => f.isReady));
			Assert.Equal(expected, files.ConvertAll(f => f.text));
			// A name that is not in the DB yields null.
			Assert.Null(tag.Get<rResourceFile>("unlisted"));
			tag.Free();
			Assert.False(rResourceManager.I.Find<rBindFile>("arc1/zip.zip"));
		}

		[Fact]
		public void FilesReadNowOrQueuedInTheBackground()
		{
			Env.FileSystem();
			Env.Content("files/hello.txt", Encoding.UTF8.GetBytes("hello"));
			var now = new rFile("files/hello.txt");
			// Constructing with a path opens the file but reads nothing yet.
			Assert.True(now.isOpen && !now.isReady);
			Assert.True(now.ReadAllWait());
			Assert.Equal("hello", now.text);

			var later = new rFile("files/hello.txt", true);
			rDataBuffer handed = null;
			// Registering with the file manager reads the file in the background and hands the
			// filled buffer to the callback.
			Assert.True(rFileManager.I.Regist(later, b => handed = b));
			Env.WaitUntil(() => later.isReady && handed != null);
			Assert.Equal("hello", Encoding.UTF8.GetString(handed.bytes));
			// Registering the same file a second time is refused.
			Assert.False(rFileManager.I.Regist(later));

			var missing = new rFile("files/none.txt");
			// A missing file reports an error, is not open, and is already ready, so waiting on it
			// cannot hang. ReadAll on it returns false.
			Assert.True(missing.error && !missing.isOpen && missing.isReady);
			Assert.False(missing.ReadAll());
			// length is known on open: "hello" is 5 bytes.
			Assert.Equal(5, new rFile("files/hello.txt").length);

			var yielded = new rFile();
			// ReadYield is an iterator: each MoveNext advances the read until it returns false
			// when done. For a missing file the first MoveNext already returns false and sets
			// error.
			System.Collections.IEnumerator reading = yielded.ReadYield("files/hello.txt");
			Env.WaitUntil(() => !reading.MoveNext());
			Assert.True(yielded.isReady && !yielded.error);
			Assert.Equal("hello", yielded.text);
			reading = missing.ReadYield("files/none.txt");
			Assert.False(reading.MoveNext());
			Assert.True(missing.error);
		}

		[Fact]
		public void TaskRunnerRunsLowestPriorityFirstAndStops()
		{
			Env.FileSystem();
			rSimpleTask.DestroyInstance();
			rSimpleTask.CreateInstance();
			var gate = new ManualResetEventSlim();
			var order = new List<int>();
			// The priority-0 task blocks the runner on the gate, and the sleep lets it start. The
			// four tasks registered next therefore queue up and run by priority once the gate
			// opens: SYSTEM_PRIORITY first, then the two 5s in registration order, then 100.
			rSimpleTask.I.Regist(0, () => gate.Wait());
			Thread.Sleep(100);
			rSimpleTask.I.Regist(100, () => order.Add(100));
			rSimpleTask.I.Regist(5, () => order.Add(5));
			rSimpleTask.I.Regist(rSimpleTask.SYSTEM_PRIORITY, () => order.Add(0));
			rSimpleTask.I.Regist(5, () => { order.Add(6); return true; });
			gate.Set();
			Env.WaitUntil(() => order.Count == 4);
			Assert.Equal(new[] { 0, 5, 6, 100 }, order);
			// A throwing task does not stop the runner: the next task still runs and order reaches
			// five entries.
			rSimpleTask.I.Regist(0, () => { throw new InvalidOperationException(); });
			rSimpleTask.I.Regist(1, () => order.Add(1));
			Env.WaitUntil(() => order.Count == 5);

			rSimpleTask.DestroyInstance();
			Assert.Null(rSimpleTask.I);
			rSimpleTask.CreateInstance();
		}

		[Fact]
		public void SoundsLoadNowOrWhenReadyAndPlayByType()
		{
			Env.FileSystem();
			rSoundManager.CreateInstance();
			var manager = rSoundManager.I;
			Env.Content("snd/bgm.dat", new byte[] { 1, 2 });
			Env.Content("snd/se.dat", new byte[] { 3 });

			// The path form reads from /Application, where Env.Content wrote bgm.dat.
			var bgm = new rBgmSound("/Application/snd/bgm.dat");
			manager.Play(bgm, false);
			// A master volume set after Play still reaches the playing bgm's Volume, giving 0.5.
			manager.MasterVolumeBgm = 0.5f;
			Assert.True(bgm.IsPlaying && manager.IsPlayBGM(bgm));
			Assert.Equal(0.5f, bgm.Volume);
			manager.Pause(bgm);
			Assert.False(bgm.IsPlaying);
			manager.Resume(bgm);
			Assert.True(bgm.IsPlaying);
			var other = new rBgmSound(new rDataBuffer(new byte[] { 9 }, 0, 1));
			// Stopping a bgm that isn't playing is harmless. Playing it then makes it currentBgm
			// and stops the previous one.
			manager.Stop(other);
			manager.Play(other, false);
			Assert.Same(other, manager.currentBgm);
			Assert.False(bgm.IsPlaying);
			manager.Stop(other);
			Assert.False(other.IsPlaying);
			manager.Play(other, false);
			Assert.True(other.IsPlaying);
			manager.Stop(other);
			manager.MasterVolumeBgm = 1;

			manager.MasterVolumeSE = 0.25f;
			var se = new rSeSound();
			rFile file = new rFile("snd/se.dat", true);
			// The file has not been read yet, so LoadAndPlay defers: the sound isn't ready until
			// manager.Update sees the file finish, and only then does it play.
			manager.LoadAndPlay(se, file, false);
			Assert.False(se.IsReady);
			Env.WaitUntil(() => { manager.Update(0); return se.IsPlaying; });
			Assert.Equal(0.25f, se.Volume);
			manager.Pause(se);
			Assert.False(se.IsPlaying);
			manager.Resume(se);
			Assert.True(se.IsPlaying);

			var ready = new rFile("snd/se.dat");
			ready.ReadAllWait();
			var atOnce = new rSeSound();
			// A file that is already read loads and starts playing at once.
			manager.LoadAndPlay(atOnce, ready, false);
			Assert.True(atOnce.IsPlaying);

			// The resource manager must be initialized before Get<rFile>.
			rResourceManager.I.Initialize("");
			var loaded = new rSeSound();
			manager.Load(loaded, rResourceManager.I.Get<rFile>("snd/se.dat", "snd"), false);
			// Load without play becomes ready after Update but stays silent.
			Env.WaitUntil(() => { manager.Update(0); return loaded.IsReady; });
			Assert.False(loaded.IsPlaying);
			rResourceManager.I.FreeGroup("snd");
			// A missing path throws FileNotFoundException from the constructor.
			Assert.Throws<FileNotFoundException>(() => new rSeSound("/Application/snd/none.dat"));
			// Master volumes go back to 1 so later tests start from full volume.
			manager.MasterVolumeSE = 1;
		}
	}
}
