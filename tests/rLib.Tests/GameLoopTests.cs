/*
 * Runs the game loop and its helpers from the outside. A test game steps a set number of frames, a
 * held pad combination triggers resets, the performance meter's timings are read back from its
 * text, and debug prints are captured from the console. Pad state is set globally through
 * GamePad.SetData, so the reset test clears it before returning.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Alvanix.rLib;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Input;
using Xunit;

namespace rLib.Tests
{
	public class GameLoopTests
	{
		[Fact]
		public void RunDrivesFramesUntilLoopIsClearedThenTerminates()
		{
			var game = new TestGame { FrameMax = 3 };
			// The 20 ms sleep in each update is what lets the DeltaTime check below expect at
			// least 0.019 s, leaving a millisecond of slack for timer rounding.
			game.OnUpdate = g => System.Threading.Thread.Sleep(20);
			game.Run(new string[0]);

			var gc = game.Gc;
			Assert.True(game.Terminated);
			Assert.Equal(3, game.Frames);
			Assert.Equal(3, gc.FrameCount);
			Assert.Equal(960, gc.Screen.Width);
			Assert.Equal(544, gc.Screen.Height);
			Assert.True(game.DeltaTime >= 0.019f);
			Assert.Equal("a_VertexColor", rGraphics.I.SpriteColorShader.shader.AttributeBindings[2]);
			Assert.Equal("MaterialColor", rGraphics.I.SimpleColorShader.shader.UniformBindings[1]);
			Assert.NotNull(rGraphics.I.VertexColorShader);
			Assert.NotNull(rGraphics.I.SpriteShader);
			Assert.NotNull(game.SceneManager);
			Assert.NotNull(game.RootLayer);
			Assert.True(rGraphics.I.AlphaBlend && rGraphics.I.DepthTest);

			game.Dispose();
			Assert.True(gc.IsDisposed);
		}

		[Fact]
		public void ResetFiresOnlyWhileStartSelectLAndRAreAllHeld()
		{
			var game = TestGame.Boot();
			GamePad.SetData(0, GamePadButtons.Start | GamePadButtons.Select | GamePadButtons.L | GamePadButtons.R);
			game.Frame();
			game.Frame();
			// Both frames with all four buttons held count as resets. This frame drops R, so the
			// count stays at 2: a reset happens on each frame the full combination is held.
			GamePad.SetData(0, GamePadButtons.Start | GamePadButtons.Select | GamePadButtons.L);
			game.Frame();
			// Clearing the pad keeps the held buttons from leaking into later tests that read the
			// same global pad.
			GamePad.SetData(0, 0);
			Assert.Equal(2, game.Resets);
		}

		[Fact]
		public void PerformanceMeterTimesUpdateAndRenderAndShowsThemAsText()
		{
			var game = new TestGame { FrameMax = 4 };
			// Only render sleeps (30 ms), so the parsed Render time must reach 20 ms and exceed
			// the Update time.
			game.OnRender = g => System.Threading.Thread.Sleep(30);
			game.Run(new string[0]);

			var meter = game.PerformanceMeter;
			meter.SetFont(new rFont(FontAlias.System, 16, rFontStyle.Regular), 16);
			meter.Update();
			string text = MeterText(meter);
			// The pattern allows any spaces after the label and captures the digits and dots
			// before "ms".
			float update = float.Parse(Regex.Match(text, @"Update: *([\d.]+)ms").Groups[1].Value);
			float render = float.Parse(Regex.Match(text, @"Render: *([\d.]+)ms").Groups[1].Value);
			Assert.True(render >= 20 && update < render, text);

			int draws = game.Gc.Draws.Count;
			// Blending is switched on before the meter draws and checked again afterwards, so the
			// meter's one sprite draw must leave the blend state as it found it.
			rGraphics.I.AlphaBlend = true;
			meter.Render();
			Assert.Equal(draws + 1, game.Gc.Draws.Count);
			Assert.Equal(rGraphics.I.SpriteShader.shader, Env.LastDraw.Shader);
			Assert.True(rGraphics.I.AlphaBlend);
		}

		[Fact]
		public void MeterAveragesTheLastFiveSamplesAndSumsResumedSections()
		{
			var meter = new rPerformanceMeter();
			meter.Add("t");
			// Six samples of at least 10 ms each; the test expects the shown average to be no
			// lower than 10.
			for (int i = 0; i < 6; i++)
			{
				meter.Start("t");
				System.Threading.Thread.Sleep(10);
				meter.End("t");
			}
			meter.Add("r");
			// Two Resume/End pairs on "r" add up into one entry, which the text marks as
			// "(2times)".
			meter.Resume("r");
			meter.End("r");
			meter.Resume("r");
			meter.End("r");
			meter.Update();
			string text = MeterText(meter);
			Assert.True(float.Parse(Regex.Match(text, @"t: *([\d.]+)ms").Groups[1].Value) >= 10, text);
			Assert.Contains("(2times)", text);
			meter.Remove("t");
			meter.Update();
			text = MeterText(meter);
			Assert.DoesNotContain(" t:", text);
		}

		private static string MeterText(rPerformanceMeter meter)
		{
			// The meter's text is read from its private _stringBd field by reflection, so renaming
			// that field breaks every test that calls this.
			return typeof(rPerformanceMeter).GetField("_stringBd", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(meter).ToString();
		}

		[Fact]
		public void DebugPrintsAndWarnsInDebugBuilds()
		{
			TextWriter console = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			try
			{
				rDebug.PrintNoLine("lives {0} ", 3);
				rDebug.PrintNoLine(2);
				rDebug.Print("score {0}", 7);
				// A true condition prints nothing; false prints the formatted message between the
				// warning marks.
				rDebug.Warning(true, "never");
				rDebug.Warning(false, "low {0}", 1);
				rDebug.Warning(false);
			}
			finally
			{
				Console.SetOut(console);
			}
			// PrintNoLine adds no line break, so the first three calls run together as "lives 3
			// 2score 7". Carriage returns are stripped so the comparison holds whatever newline
			// the platform writes.
			Assert.Equal("lives 3 2score 7\n!!!!!Warning:low 1!!!!!\n!!!!!Warning!!!!\n", output.ToString().Replace("\r", ""));
		}
	}
}
