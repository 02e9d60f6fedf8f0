/*
 * Shared test scaffolding: TestGame subclasses rGameFramework so a test can boot the framework and
 * step frames itself. Env prepares directories, singletons and content files, and offers polling
 * and shader and draw inspection helpers. Tests run one at a time because they share singletons
 * such as rResourceManager, rFileManager and rSimpleTask. Env.FileSystem, or Roots through
 * TestGame.Boot, must run before code reads content under /Application.
 */
using System;
using System.IO;
using Alvanix.rLib;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace rLib.Tests
{
	/// <summary>
	/// A game as a test drives it: Initialize as a game does, then frames one by one or Run.
	/// </summary>
	class TestGame : rGameFramework
	{
		/// <summary>
		/// FrameMax is the number of Update calls after which _loop is cleared, ending the base
		/// loop.
		/// </summary>
		public int Frames, FrameMax = 3, Resets;
		public bool Terminated;
		public Action<TestGame> OnUpdate, OnRender;
		public rCamera Camera = new rCamera();

		public static TestGame Boot()
		{
			var game = new TestGame();
			// Initialize is protected, so Boot runs it on the test's behalf.
			game.Initialize();
			return game;
		}

		public GraphicsContext Gc { get { return rGraphics.I.Graphics; } }

		public void Frame()
		{
			Update();
			Render();
		}

		protected override void Initialize()
		{
			Env.Roots();
			// Input is zeroed and the graphics singleton recreated, so each boot starts from a
			// fresh 960x544 target before base.Initialize builds on it.
			GamePad.SetData(0, 0);
			Sce.PlayStation.Core.Input.Touch.SetData(0);
			rGraphics.DestroyInstance();
			rGraphics.I.TargetScreenSize = new rVector2(960, 544);
			base.Initialize();
			rGraphicsUtil2D.Initialize();
			// The viewport and the orthographic projection both span 960 by 544, so one unit
			// matches one pixel.
			Camera.SetViewPort(new rRect(0, 0, 960, 544));
			Camera.SetOrthographic(0, 960, 544, 0, -1, 1);
			rGraphics.I.Camera = Camera;
		}

		protected override void Update()
		{
			base.Update();
			if (OnUpdate != null) OnUpdate(this);
			// Frames counts Updates: with FrameMax 3, the third Update clears _loop.
			if (FrameMax <= ++Frames) _loop = false;
		}

		protected override void Render()
		{
			if (OnRender != null) OnRender(this);
		}

		protected override bool Reset()
		{
			Resets++;
			return true;
		}

		protected override void Terminate()
		{
			Terminated = true;
		}
	}

	static class Env
	{
		/// <summary>The roots the SDK's runtime mounts.</summary>
		public static void Roots()
		{
			Directory.CreateDirectory("/Application");
			Directory.CreateDirectory("/Documents");
		}

		public static void FileSystem()
		{
			Roots();
			// Singletons are created only if missing, so repeated calls across tests reuse them.
			if (rFileManager.I == null) rFileManager.CreateInstance();
			if (rSimpleTask.I == null) rSimpleTask.CreateInstance();
		}

		/// <summary>Writes a content file under /Application/ and returns its name there.</summary>
		public static string Content(string name, byte[] data)
		{
			string path = "/Application/" + name;
			// The parent directory is created first, since File.WriteAllBytes does not create
			// directories.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, data);
			return name;
		}

		/// <summary>The header of a PNG image of that size, all the stand-in reads.</summary>
		public static byte[] Png(int width, int height)
		{
			// The array is 33 bytes. Width and height go at offsets 16 and 20 and are reversed
			// into big-endian order on a little-endian host.
			var png = new byte[33];
			new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(png, 0);
			BitConverter.GetBytes(width).CopyTo(png, 16);
			BitConverter.GetBytes(height).CopyTo(png, 20);
			Array.Reverse(png, 16, 4);
			Array.Reverse(png, 20, 4);
			return png;
		}

		public static void WaitUntil(Func<bool> done)
		{
			// Polls every 5 ms and fails the test after 5 seconds instead of hanging.
			DateTime end = DateTime.Now.AddSeconds(5);
			while (!done())
			{
				Assert.True(DateTime.Now < end, "timed out");
				System.Threading.Thread.Sleep(5);
			}
		}

		public static Sce.PlayStation.Core.Vector4 Uniform4(rShader shader, int index)
		{
			// Reads a uniform value stored on the wrapped shader by index and casts it to the type
			// the test expects.
			return (Sce.PlayStation.Core.Vector4)shader.shader.UniformValues[index];
		}

		public static Sce.PlayStation.Core.Matrix4 UniformM(rShader shader, int index)
		{
			return (Sce.PlayStation.Core.Matrix4)shader.shader.UniformValues[index];
		}

		public static DrawRecord LastDraw
		{
			// Returns the most recent draw recorded by the graphics context.
			get { var d = rGraphics.I.Graphics.Draws; return d[d.Count - 1]; }
		}
	}
}
