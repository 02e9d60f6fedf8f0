/*
 * Runs a short sample on the rLib framework. Main copies sample.png from the build output to
 * /Application/ and runs SampleGame. Initialize sets up a 960x544 orthographic camera and
 * registers a textured sprite with 0 and an opaque black fade-in with 1 on RootLayer. Each Update
 * advances the fade and counts a frame, each Render adds up the draws it made, and Terminate
 * prints the counts.
 */
using System;
using System.IO;
using Alvanix.rLib;

namespace Example
{
	/// <summary>
	/// A game's part: a sprite and a fade on the root layer, drawn for a fixed number of frames.
	/// </summary>
	class SampleGame : rGameFramework
	{
		private const int FrameMax = 60;
		private rFade _fade;
		private int _frames;
		private int _draws;

		protected override void Initialize()
		{
			rGraphics.I.TargetScreenSize = new rVector2(960, 544);
			base.Initialize();

			rGraphicsUtil2D.Initialize();
			var camera = new rCamera();
			camera.SetViewPort(new rRect(0, 0, 960, 544));
			camera.SetOrthographic(0, 960, 544, 0, -1, 1);
			rGraphics.I.Camera = camera;

			var sprite = new rSprite(false);
			sprite.SetRectVertex(rAnchor.At.UpperLeft, false);
			sprite.SetTexture(new rTexture("sample.png"), true);
			sprite.Shader = rGraphics.I.SpriteShader;
			RootLayer.Regist(sprite, 0, "sprite");

			_fade = new rFade(0, 0, 960, 544, new rVector4(0, 0, 0, 1));
			_fade.FadeIn(0.5f);
			RootLayer.Regist(_fade, 1, "fade");
		}

		protected override void Update()
		{
			base.Update();
			// A fixed step of 1/60 s is used whatever the real frame time, so FadeIn(0.5f) spans
			// 30 of the 60 updates.
			_fade.Update(1 / 60f);
			// _frames reaches FrameMax on the 60th update, which clears _loop.
			if (FrameMax <= ++_frames)
				_loop = false;
		}

		protected override void Render()
		{
			int before = rGraphics.I.Graphics.Draws.Count;
			rGraphics.I.Graphics.Clear(Sce.PlayStation.Core.Graphics.ClearMask.All);
			RootLayer.Render();
			// The count taken before rendering is subtracted, so only the draws this frame made
			// are added.
			_draws += rGraphics.I.Graphics.Draws.Count - before;
		}

		protected override void Terminate()
		{
			Console.WriteLine("frames: {0}, swapped: {1}, draws: {2}", _frames, rGraphics.I.Graphics.FrameCount, _draws);
			base.Terminate();
		}
	}

	static class Program
	{
		static void Main(string[] args)
		{
			// The SDK's runtime mounts the content at /Application/ and saves at /Documents/.
			Directory.CreateDirectory("/Application");
			Directory.CreateDirectory("/Documents");
			string content = Path.Combine(AppContext.BaseDirectory, "Application", "sample.png");
			File.Copy(content, "/Application/sample.png", true);

			using (var game = new SampleGame())
			{
				game.Run(args);
			}
		}
	}
}
