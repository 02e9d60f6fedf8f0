/*
 * Checks the rendering classes against the draw calls, shader uniforms, bound textures and vertex
 * streams read back through TestGame and Env after each operation. Probe is a render stage that
 * logs when it drew and the matrix and camera current at that moment. The layer and animation
 * tests use it to see draw priority and matrix stacking without producing pixels. Most tests boot
 * a game first, and the sprite and fade tests expect its draw list to start empty; Near compares
 * floats where rounding is expected.
 */
using System;
using System.Collections.Generic;
using Alvanix.rLib;
using Alvanix.rLib.Motion;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Xunit;

namespace rLib.Tests
{
	/// <summary>A stage that records when it drew itself and the world matrix it saw.</summary>
	class Probe : rRenderStage
	{
		/// <summary>
		/// Shared by every probe, so tests clear it before rendering.
		/// </summary>
		public static readonly List<string> Order = new List<string>();
		public readonly string Name;
		public rMatrix4 Seen;
		public rCamera SeenCamera;
		public bool Disposed;

		public Probe(string name) : base(name) { Name = name; }
		protected override void RenderThis()
		{
			Order.Add(Name);
			// The captured matrix is whatever is current while this stage draws, including its
			// parents' transforms.
			Seen = rGraphics.I.Matrix;
			SeenCamera = rGraphics.I.Camera;
		}
		/// <summary>
		/// The flag is set before the base disposal runs, so a parent disposing its stages can be
		/// observed.
		/// </summary>
		public override void Dispose() { Disposed = true; base.Dispose(); }
	}

	public class RenderTests
	{
		private static void Near(float expected, float actual)
		{
			// Tolerance is 0.001.
			Assert.True(Math.Abs(expected - actual) < 1e-3f, string.Format("expected {0}, got {1}", expected, actual));
		}

		[Fact]
		public void LayerDrawsByPriorityWithItsCameraAndStageMatricesStack()
		{
			var game = TestGame.Boot();
			Probe.Order.Clear();
			var layerCamera = new rCamera();
			var stage = new Probe("stage") { Matrix = rMatrix4.Translation(10, 20, 0) };
			var under = new Probe("under");
			var over = new Probe("over") { Matrix = rMatrix4.Translation(1, 0, 0) };
			stage.Regist(over, 1);
			stage.Regist(under, -1);
			game.RootLayer.Camera = layerCamera;
			game.RootLayer.Regist(new Probe("last"), 5, "b");
			game.RootLayer.Regist(stage, 0, "a");
			// Root priorities are −3, 0 and 5. The stage's children at −1 and +1 draw just before
			// and just after it, which gives first, under, stage, over, last.
			game.RootLayer.Regist(new Probe("first"), -3, "c");

			game.RootLayer.Render();

			Assert.Equal(new[] { "first", "under", "stage", "over", "last" }, Probe.Order);
			Assert.Same(layerCamera, stage.SeenCamera);
			Assert.Same(game.Camera, rGraphics.I.Camera);
			Assert.Equal(10, stage.Seen.M41);
			// The child's own translation of 1 stacks on the stage's (10, 20), giving (11, 20).
			// After the render, the identity matrix and the game's camera are current again.
			Assert.Equal(11, over.Seen.M41);
			Assert.Equal(20, over.Seen.M42);
			Assert.Equal(rMatrix4.Identity, rGraphics.I.Matrix);

			Probe.Order.Clear();
			// The string keys given to Regist are what Remove uses, and a hidden stage is skipped
			// as well.
			game.RootLayer.Remove("a");
			stage.IsVisible = false;
			game.RootLayer.Render();
			Assert.Equal(new[] { "first", "last" }, Probe.Order);
		}

		[Fact]
		public void CameraMatricesMapWorldPointsToPixels()
		{
			var camera = new rCamera();
			camera.SetViewPort(new rRect(0, 0, 960, 544));
			// An orthographic range of 0–960 by 544–0 matches the 960×544 viewport, so world (100,
			// 50) stays at pixel (100, 50).
			camera.SetOrthographic(0, 960, 544, 0, -1, 1);
			rRect p = camera.AllMatrix.TransformPoint(new rRect(100, 50, 0, 0));
			Near(100, p.x);
			Near(50, p.y);
			Assert.Equal(new rRect(0, 0, 960, 544).ToString(), camera.OrthoRect.ToString());

			// After the camera moves by (100, 50), world (580, 322) appears at (480, 272), the
			// screen centre.
			camera.Translate(100, 50, 0);
			p = camera.AllMatrix.TransformPoint(new rRect(580, 322, 0, 0));
			Near(480, p.x);
			Near(272, p.y);

			// y grows upward in this camera, so the viewport flips the rect; it stays a normal rect
			camera.SetOrthographic(-480, 480, -272, 272, -1, 1);
			rRect r = camera.AllMatrix.TransformPoint(new rRect(0, 0, 100, 50));
			Near(480, r.x);
			// World y 0–50 counts upward from the centre, so in pixels it covers 272 − 50 = 222 to
			// 272. The result keeps a positive height of 50.
			Near(222, r.y);
			Near(100, r.width);
			Near(50, r.height);

			// With a 90° field of view and aspect 1, tan 45° = 1, so (1, 1, −1) on the near plane
			// maps to x 1, z −1, and a point on the far plane maps to z 1.
			camera.SetPerspective((float)Math.PI / 2, 1, 1, 100);
			Assert.True(camera.IsPerspective);
			var nearPoint = camera.ProjectionMat.TransformPoint(new rVector3(1, 1, -1));
			var farPoint = camera.ProjectionMat.TransformPoint(new rVector3(0, 0, -100));
			Near(1, nearPoint.x);
			Near(-1, nearPoint.z);
			Near(1, farPoint.z);
		}

		[Fact]
		public void MatricesComposeRightToLeftAndRotateXThenYThenZ()
		{
			// The right-hand matrix applies first: scale 1 to 2, then translate to 3.
			rVector3 p = (rMatrix4.Translation(1, 0, 0) * rMatrix4.Scale(new rVector3(2, 2, 2))).TransformPoint(new rVector3(1, 0, 0));
			Near(3, p.x);
			// A 90° turn about X carries (0,1,0) to (0,0,1), and the turn about Y then carries it
			// to (1,0,0).
			rVector3 q = rMatrix4.RotationXyz(new rVector3((float)Math.PI / 2, (float)Math.PI / 2, 0)).TransformVector(new rVector3(0, 1, 0));
			Near(1, q.x);
			Near(0, q.y);
			Near(0, q.z);
			rVector3 z = rMatrix4.RotationXyz(new rVector3(0, 0, (float)Math.PI / 2)).TransformVector(new rVector3(1, 0, 0));
			Near(1, z.y);
			Assert.Equal(new rVector3(4, 5, 6), rMatrix4.Translation(new rVector3(4, 5, 6)).AxisW);
		}

		[Fact]
		public void AnchorsAndResolutionFitPlaceRects()
		{
			// Moving the reference from the upper-left corner to the middle shifts the rect by
			// half its size, to (50, 25).
			rRect centre = rAnchor.AnchorPos(new rRect(0, 0, 100, 50), rAnchor.At.UpperLeft, rAnchor.At.MiddleCenter);
			Assert.Equal(new rRect(50, 25, 100, 50).ToString(), centre.ToString());
			// The LowerRight corner of a 100 × 50 box is its reference here. Re-expressed from
			// UpperLeft, it becomes (10 − 100, 10 − 50) = (−90, −40).
			rVector2 back = rAnchor.AnchorPos(new rVector2(10, 10), 100, 50, rAnchor.At.LowerRight, rAnchor.At.UpperLeft);
			Assert.Equal(new rVector2(-90, -40), back);
			Assert.True(rAnchor.isCenter(rAnchor.At.LowerCenter) && rAnchor.isLower(rAnchor.At.LowerCenter));

			var fit = new rResolutionFit();
			fit.Initialize(new rVector2(960, 544), new rVector2(960, 1088));
			Assert.Equal(1, fit.Rate);
			// At rate 1 the 544-high target is centred in the 1088-high real area, offset by (1088
			// − 544) / 2 = 272, so target (10, 10) becomes (10, 282).
			Assert.Equal(new rRect(0, 272, 960, 544).ToString(), fit.Rect.ToString());
			Assert.Equal(new rVector2(10, 282), fit.ConvertTargetToReal(new rVector2(10, 10)));
			fit.Initialize(new rVector2(960, 544), new rVector2(1920, 544));
			// A wider real area centres the target horizontally at x 480. Doubling both sides
			// scales it to fill the whole real area.
			Assert.Equal(new rRect(480, 0, 960, 544).ToString(), fit.Rect.ToString());
			fit.Initialize(new rVector2(960, 544), new rVector2(1920, 1088));
			Assert.Equal(new rRect(0, 0, 1920, 1088).ToString(), fit.Rect.ToString());

			TestGame.Boot();
			Assert.Equal(rVector2.One, rGraphics.I.GetScreenFitRate());
			Assert.Equal(new rVector2(1, 1), rGraphics.I.ScreenRate);
		}

		[Fact]
		public void SpriteBuildsItsQuadAndDrawsWithShaderAndTexture()
		{
			var game = TestGame.Boot();
			var texture = new rTexture(Env.Content("sprite.png", Env.Png(256, 128)));
			var sprite = new rSprite(true);
			// A 2 × 1 quad anchored at its centre has corners at ±1 and ±0.5.
			sprite.SetRectVertex(2, 1, rAnchor.At.MiddleCenter, false);
			Assert.Equal(new rVector3(-1, -0.5f, 0), sprite.Verticies.Pos[0]);
			Assert.Equal(new rVector3(1, 0.5f, 0), sprite.Verticies.Pos[3]);
			Assert.Equal(rColors.White, sprite.VerticiesColor.Color[2]);

			sprite.SetTexture(texture, 32, 64, 0, 64, true);
			// On the 256×128 texture, u runs from 32/256 = 0.125 to 96/256 = 0.375 and v from 0 to
			// 64/128 = 0.5. The sprite's X scale becomes the region's pixel width of 64.
			Assert.Equal(new rVector2(0.125f, 0), sprite.Verticies.Tex[0]);
			Assert.Equal(new rVector2(0.375f, 0.5f), sprite.Verticies.Tex[3]);
			Assert.Equal(64, sprite.Matrix.M11);
			// The float form takes UV fractions, and 0.25 × 256 again gives an X scale of 64, with
			// u ending at 0.75.
			sprite.SetTexture(texture, 0.5f, 0.25f, 0, 1, true);
			Assert.Equal(64, sprite.Matrix.M11);
			Assert.Equal(0.75f, sprite.Verticies.Tex[2].X);
			sprite.FlipH();
			Assert.Equal(0.75f, sprite.Verticies.Tex[0].X);
			sprite.FlipV();
			// FlipH puts u 0.75 on vertex 0 and FlipV puts v 1 there; FontFlipV brings it back to
			// 0.
			Assert.Equal(1, sprite.Verticies.Tex[0].Y);
			sprite.FontFlipV();
			Assert.Equal(0, sprite.Verticies.Tex[0].Y);
			sprite.SetColor(new rVector4(1, 0, 0, 1));
			sprite.SetZ(0.5f);

			sprite.Render();
			// No shader is set yet, so Render draws nothing.
			Assert.Empty(game.Gc.Draws);
			sprite.Shader = rGraphics.I.SpriteColorShader;
			sprite.Render();
			DrawRecord draw = Env.LastDraw;
			Assert.Equal(DrawMode.TriangleStrip, draw.Mode);
			Assert.Equal(4, draw.Count);
			Assert.Same(texture.texture, game.Gc.GetTexture(0));
			// Vertex 3's colour starts at float 12 of the colour stream, and SetZ's 0.5 is
			// position vertex 0's third float.
			Assert.Equal(new float[] { 1, 0, 0, 1 }, new ArraySegment<float>(draw.Buffer.GetVertices(2), 12, 4).ToArray());
			Assert.Equal(0.5f, draw.Buffer.GetVertices(0)[2]);

			sprite.SetRectVertex(rAnchor.At.UpperLeft, true);
			sprite.Render();
			// The indexed form draws six indexed triangle vertices instead of a four-vertex strip.
			Assert.Equal(DrawMode.Triangles, Env.LastDraw.Mode);
			Assert.Equal(6, Env.LastDraw.Count);
			float u = sprite.Verticies.Tex[0].X;
			sprite.FlipH();
			sprite.Render();
			Assert.NotEqual(u, sprite.Verticies.Tex[0].X);
			// The flipped UVs reach the GPU buffer on the next render.
			Assert.Equal(sprite.Verticies.Tex[0].X, Env.LastDraw.Buffer.GetVertices(1)[0]);
			VertexBuffer drawn = Env.LastDraw.Buffer;
			sprite.Dispose();
			// Disposing the sprite also disposes the buffer it drew with.
			Assert.True(drawn.IsDisposed);
		}

		[Fact]
		public void SpritePackageBatchesVisibleSpritesIntoOneDraw()
		{
			var game = TestGame.Boot();
			var package = new rSpritePackage(false) { Shader = rGraphics.I.SpriteShader, Texture = new rTexture(Env.Content("pack.png", Env.Png(16, 16))) };
			var a = new rSprite(false);
			var b = new rSprite(false);
			a.SetRectVertex(rAnchor.At.UpperLeft, true);
			b.SetRectVertex(rAnchor.At.UpperLeft, true);
			b.Matrix = rMatrix4.Translation(10, 0, 0);
			b.Matrix.M11 = 4;
			package.AddSprite(a);
			package.AddSprite(b);

			package.Render();
			Assert.Single(game.Gc.Draws);
			Assert.Equal(12, Env.LastDraw.Count);
			Assert.Equal(DrawMode.Triangles, Env.LastDraw.Mode);
			// Sprite b's vertices come after a's at index 4. A vertex with local x 1 lands at 4 ×
			// 1 + 10 = 14.
			Assert.Equal(new rVector3(14, 0, 0), package.Verticies.Pos[6]);
			// The second quad reuses the 0, 1, 2, 2, 1, 3 pattern offset by 4.
			Assert.Equal(new ushort[] { 4, 5, 6, 6, 5, 7 }, new ArraySegment<ushort>(package.Indicies, 6, 6).ToArray());

			a.IsVisible = false;
			package.Render();
			Assert.Equal(6, Env.LastDraw.Count);
			// The hidden sprite is left out, so b's vertices move to slot 0 and six indices
			// remain.
			Assert.Equal(new rVector3(10, 0, 0), package.Verticies.Pos[0]);
			package.RemoveSpriteAll();
			package.Render();
			// An empty package adds no draw.
			Assert.Equal(2, game.Gc.Draws.Count);
		}

		[Fact]
		public void PrimitivesSetCameraWorldModelMatrixAndColour()
		{
			var game = TestGame.Boot();
			rGraphics.I.Camera = new rCamera();
			var shader = rGraphics.I.SimpleColorShader;
			var red = new rVector4(1, 0, 0, 0.5f);

			rGraphicsUtil2D.FillRect(10, 20, 0, 100, 50, red);
			Assert.Equal(DrawMode.TriangleFan, Env.LastDraw.Mode);
			Assert.Equal(4, Env.LastDraw.Count);
			Assert.Same(shader.shader, Env.LastDraw.Shader);
			var m = Env.UniformM(shader, 0);
			// The unit quad is scaled to 100 × 50 and moved to (10, 20), and the colour uniform
			// carries alpha 0.5.
			Assert.Equal(new[] { 100f, 50f, 10f, 20f }, new[] { m.M11, m.M22, m.M41, m.M42 });
			Assert.Equal(0.5f, Env.Uniform4(shader, 1).W);

			rGraphics.I.LineWidth = 2;
			rGraphicsUtil2D.DrawRect(new rRect(0, 0, 5, 5), 0, red, 3);
			Assert.Equal(DrawMode.LineStrip, Env.LastDraw.Mode);
			Assert.Equal(5, Env.LastDraw.Count);
			// The outline is drawn at width 3, and the earlier width of 2 is back afterwards.
			Assert.Equal(2, rGraphics.I.LineWidth);
			rGraphicsUtil2D.FillCircle(0, 0, 0, 8, red);
			Assert.Equal(36, Env.LastDraw.Count);
			rGraphicsUtil2D.DrawCircle(0, 0, 0, 8, red, 1);
			Assert.Equal(DrawMode.LineStrip, Env.LastDraw.Mode);
			Assert.Equal(37, Env.LastDraw.Count);
			ushort[] outline = Env.LastDraw.Buffer.Indices;
			// Thirty-six circle vertices are closed by a 37th index that repeats vertex 0.
			Assert.Equal(new ushort[] { 0, 1, 35, 0 }, new[] { outline[0], outline[1], outline[35], outline[36] });

			rGraphicsUtil.SetShader(shader, 5, 6, 7, 8, red);
			m = Env.UniformM(shader, 0);
			Assert.Equal(new[] { 7f, 8f, 5f, 6f }, new[] { m.M11, m.M22, m.M41, m.M42 });
			rGraphicsUtil.SetShader(shader, 5, 6, 7, 8, new rVector3(0, 0, (float)Math.PI / 2), red);
			Near(8, Env.UniformM(shader, 0).M12);
			// The 90° turn moves the scale out of M11, which reads 0, and M12 reads 8.
			Near(0, Env.UniformM(shader, 0).M11);
			Assert.Same(shader.shader, game.Gc.ShaderProgram);

			var stage = rMatrix4.Translation(100, 0, 0);
			rGraphics.I.PushMatrix(ref stage);
			shader.SetParameter(0, 1, 2, 0, 3, 4);
			Assert.Equal(101, Env.UniformM(shader, 0).M41);
			rGraphicsUtil.SetShader(shader, 5, 6, 7, 8, red);
			// The pushed translation of 100 is added to each model position: 1 becomes 101 and 5
			// becomes 105.
			Assert.Equal(105, Env.UniformM(shader, 0).M41);
			rGraphics.I.PopMatrix();
		}

		[Fact]
		public void VerticesBufferGrowsOnlyUnlessForcedAndDrawsIndicesOrVertices()
		{
			TestGame.Boot();
			rGraphics.I.SimpleColorShader.Set();
			var buffer = new rVerticesBuffer<rVerticesP3>();
			var four = new rVerticesP3();
			four.Create(4);
			var two = new rVerticesP3();
			two.Create(2);
			var six = new rVerticesP3();
			six.Create(6);

			buffer.Bind(four);
			buffer.Create(two);
			Assert.Equal(4, buffer.VertexNum);
			buffer.Create(six);
			Assert.Equal(6, buffer.VertexNum);
			buffer.Create(two, true);
			// Create keeps a larger existing capacity unless forced; growing to six always
			// happens.
			Assert.Equal(2, buffer.VertexNum);

			buffer.Draw(rDrawMode.Points);
			Assert.Equal(2, Env.LastDraw.Count);
			buffer.Bind(four, new ushort[] { 0, 1, 2, 2, 1, 3 });
			buffer.Draw(rDrawMode.Triangles);
			Assert.Equal(6, Env.LastDraw.Count);
			// Without indices the draw uses the vertex count; after indices are bound it uses
			// their count.
			Assert.Equal(6, buffer.IndexNum);
		}

		[Fact]
		public void PositionAndColourStreamsBindByName()
		{
			TestGame.Boot();
			rGraphics.I.VertexColorShader.Set();
			var v = new rVerticesP2C();
			v.Create(2);
			v.Pos[1] = new rVector2(3, 4);
			v.Color[1] = new rVector4(0.1f, 0.2f, 0.3f, 0.4f);
			var buffer = new rVerticesBuffer<rVerticesP2C>();
			buffer.BindPos(v);
			buffer.BindColor(v);
			buffer.Draw(rDrawMode.Points);
			VertexBuffer gpu = Env.LastDraw.Buffer;
			Assert.Equal(new float[] { 0, 0, 3, 4 }, gpu.GetVertices(0));
			// Streams 0 and 1 carry positions and colours; the untouched vertex 0 uploads as
			// zeros.
			Assert.Equal(new float[] { 0, 0, 0, 0, 0.1f, 0.2f, 0.3f, 0.4f }, gpu.GetVertices(1));

			var c = new rVertexP2C { Color = new rVector4(0.1f, 0.2f, 0.3f, 0.4f) };
			Assert.Equal(new rVector4(0.1f, 0.2f, 0.3f, 0.4f), c.Color);
			Assert.Equal(0.4f, c.A);
		}

		[Fact]
		public void InterleavedVertexBuffersUploadEachAttribute()
		{
			TestGame.Boot();
			rGraphics.I.VertexColorShader.Set();
			var p3 = new rVertexBuffer<rVertexP3>();
			p3.Bind(new[] { new rVertexP3 { X = 1, Y = 2, Z = 3 }, new rVertexP3 { X = 4, Y = 5, Z = 6 } }, new ushort[] { 0, 1, 1 });
			p3.Draw(rDrawMode.Lines);
			Assert.Equal(new float[] { 1, 2, 3, 4, 5, 6 }, Env.LastDraw.Buffer.GetVertices(0));
			Assert.Equal(3, Env.LastDraw.Count);
			VertexBuffer bound = Env.LastDraw.Buffer;
			p3.Bind(new[] { new rVertexP3() });
			// Binding new vertices disposes the buffer used by the earlier draw.
			Assert.True(bound.IsDisposed);

			var p2 = new rVertexBuffer<rVertexP2>();
			p2.Bind(new[] { new rVertexP2 { X = 7, Y = 8 } });
			p2.Draw(rDrawMode.Points);
			Assert.Equal(new float[] { 7, 8 }, Env.LastDraw.Buffer.GetVertices(0));
			Assert.Equal(1, Env.LastDraw.Count);

			var p3c = new rVertexBuffer<rVertexP3C>();
			p3c.Bind(new[] { new rVertexP3C { X = 1, Color = new rVector4(0.5f, 0.6f, 0.7f, 0.8f) } });
			p3c.Draw(rDrawMode.Points);
			Assert.Equal(new float[] { 0.5f, 0.6f, 0.7f, 0.8f }, Env.LastDraw.Buffer.GetVertices(1));
		}

		[Fact]
		public void TexturesLoadTheirSizeBindAndFreeWhatTheyOwn()
		{
			var game = TestGame.Boot();
			var texture = new rTexture(Env.Content("tex.png", Env.Png(64, 32)));
			Assert.Equal(64, texture.width);
			Assert.Equal(32, texture.height);
			texture.SetFilter(rTextureFilterMode.Nearest, rTextureFilterMode.Linear, rTextureFilterMode.None);
			// None is expected as TextureFilterMode.Disabled.
			Assert.Equal(new[] { TextureFilterMode.Nearest, TextureFilterMode.Linear, TextureFilterMode.Disabled }, texture.texture.Filters);
			texture.SetTexture(2);
			Assert.Same(texture.texture, game.Gc.GetTexture(2));

			var fromBytes = new rTexture(Env.Png(8, 4), false, rPixelFormat.Rgba4444);
			Assert.Equal(PixelFormat.Rgba4444, fromBytes.texture.Format);
			Assert.Equal(PixelFormat.Luminance, new rTexture("tex.png", false, rPixelFormat.Luminance).texture.Format);

			Texture2D owned = texture.texture;
			texture.Dispose();
			Assert.True(owned.IsDisposed);
			Assert.Null(texture.texture);
			var shared = new Texture2D(4, 4, false, PixelFormat.Rgba);
			new rTexture(shared).Dispose();
			// A texture built around an existing Texture2D does not dispose it.
			Assert.False(shared.IsDisposed);
			Assert.Throws<System.IO.FileNotFoundException>(() => new rTexture("missing.png"));
		}

		[Fact]
		public void FontTextDrawsTextIntoATextureSpriteWithItsBounds()
		{
			var game = TestGame.Boot();
			var font = new rFont(FontAlias.System, 20, rFontStyle.Bold);
			rFontText text = font.CreateFontText(true);
			text.Set("Hello", 10, 20, 0.5f, new rVector4(1, 0, 0, 1), true);
			// The expected bounds follow half the font height per character, so "Hello" at 20 is 5
			// × 10 = 50 wide.
			Assert.Equal(new rRect(10, 20, 50, 20).ToString(), text.Bounds.ToString());
			Assert.Equal(50, text.Matrix.M11);
			Assert.Equal(10, text.Matrix.M41);
			Assert.Equal(new rVector4(1, 0, 0, 1), text.VerticiesColor.Color[0]);

			text.Render();
			Assert.Same(rGraphics.I.SpriteColorShader.shader, Env.LastDraw.Shader);
			Texture2D drawn = game.Gc.GetTexture(0);
			Assert.Equal(50, drawn.Width);
			Assert.Equal(255, drawn.Pixels[3]);

			text.Height = 10;
			text.Set("ab\ncde", 0, 0, 0, rColors.White, true);
			// At height 10, the widest line "cde" is 3 × 5 = 15 wide and the two lines are 20
			// high.
			Assert.Equal(new rRect(0, 0, 15, 20).ToString(), text.Bounds.ToString());
			// Setting new text disposes the previous texture, and Dispose frees the current one.
			Assert.True(drawn.IsDisposed);
			text.Dispose();
			Assert.True(game.Gc.GetTexture(0).IsDisposed);
			Assert.Same(rGraphics.I.SpriteShader, font.CreateFontText(false).Shader);
		}

		[Fact]
		public void FadeEasesAlphaOverTimeAndDrawsWhileVisible()
		{
			var game = TestGame.Boot();
			var fade = new rFade(0, 0, 960, 544, new rVector4(0, 0, 0, 1)) { Depth = 0.9f };
			fade.Render();
			Assert.Empty(game.Gc.Draws);
			Assert.False(fade.IsBusy);

			fade.FadeOut(1);
			// FadeOut starts the fade; the Render before it drew nothing.
			Assert.True(fade.IsBusy && fade.IsFadeOut && !fade.IsFadeIn);
			fade.Update(0.5f);
			fade.Render();
			Assert.Equal(0.5f, Env.Uniform4(rGraphics.I.SimpleColorShader, 1).W);
			// Halfway through a 1 s fade the alpha is 0.5. The 0.9 depth appears as the matrix's Z
			// translation with its sign flipped.
			Assert.Equal(0.9f, Env.UniformM(rGraphics.I.SimpleColorShader, 0).M43 * -1, 3);
			fade.Update(0.6f);
			// Overshooting the duration ends the fade at full alpha.
			Assert.False(fade.IsBusy);
			fade.Render();
			Assert.Equal(1, Env.Uniform4(rGraphics.I.SimpleColorShader, 1).W);
			Assert.True(rGraphics.I.AlphaBlend && rGraphics.I.DepthTest);

			fade.FadeIn(1);
			Assert.True(fade.IsFadeIn);
			fade.Update(1);
			int draws = game.Gc.Draws.Count;
			fade.Render();
			// After a full fade-in the fade is not drawn.
			Assert.Equal(draws, game.Gc.Draws.Count);
		}

		[Fact]
		public void LayoutAnimationsRenderAtASharedTimeWithAnOffset()
		{
			TestGame.Boot();
			var first = new Probe("first");
			var second = new Probe("second");
			var list = new LayoutAnimationList();
			list.Add(new LayoutAnimation(first, new LayoutAnimation.Key(0, 0, 0), new LayoutAnimation.Key(1000, 100, 50)));
			list.Add(new LayoutAnimation(second, new LayoutAnimation.Key(500, 10, 10), new LayoutAnimation.Key(2000, 20, 10)));

			list.Render(250, 5, 7);
			// First: at a quarter of 0–1000 ms, (25, 12.5) plus the offset (5, 7) gives (30,
			// 19.5). Second: 250 ms is before its first key, so it holds (10, 10) plus the offset,
			// giving (15, 17).
			Assert.Equal(new[] { 30f, 19.5f }, new[] { first.Seen.M41, first.Seen.M42 });
			Assert.Equal(new[] { 15f, 17f }, new[] { second.Seen.M41, second.Seen.M42 });
			list.Render(3000);
			Assert.Equal(new[] { 100f, 50f }, new[] { first.Seen.M41, first.Seen.M42 });
			// At 3000 ms both clamp to their last keys, with no offset. The end time is the latest
			// key, 2000.
			Assert.Equal(2000, list.EndTimeMillis());
			list.Dispose();
			// Disposing the list disposes each animated stage.
			Assert.True(first.Disposed && second.Disposed);
		}
	}
}
