// Stand-in for the PlayStation Mobile SDK runtime (Sce.PlayStation.Core.Graphics): no GPU is driven;
// the context keeps its state and records each draw so a program or test can read what was asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Sce.PlayStation.Core.Imaging;

namespace Sce.PlayStation.Core.Graphics
{
	public enum PixelFormat : uint
	{
		None = 0, Rgba, RgbaH, Rgba4444, Rgba5551, Rgb565, LuminanceAlpha, LuminanceAlphaH, Luminance,
		LuminanceH, Alpha, AlphaH, Depth16, Depth24, Depth16Stencil8, Depth24Stencil8,
	}
	public enum MultiSampleMode { None }
	public enum BlendFuncMode : byte { Add = 0, Subtract, ReverseSubtract }
	public enum BlendFuncFactor : byte
	{
		Zero = 0, One, SrcColor, OneMinusSrcColor, SrcAlpha, OneMinusSrcAlpha, DstColor, OneMinusDstColor,
		DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate,
	}
	public enum DepthFuncMode : byte { Always, Never, Equal, NotEqual, Less, Greater, LEqual, GEqual }
	public enum DrawMode : ushort { Points = 0, Lines, LineStrip, Triangles, TriangleStrip, TriangleFan }
	[Flags]
	public enum ClearMask { None = 0, Color = 1, Depth = 2, Stencil = 4, All = 7 }
	[Flags]
	public enum EnableMode { None = 0, ScissorTest = 1, CullFace = 2, Blend = 4, DepthTest = 8, All = 15 }
	public enum VertexFormat { Float = 1, Float2, Float3, Float4 }
	public enum TextureFilterMode { Nearest, Linear, Disabled }

	public class FrameBuffer
	{
		public int Width { get; internal set; }
		public int Height { get; internal set; }
	}

	/// <summary>One DrawArrays call as the context saw it.</summary>
	public struct DrawRecord
	{
		public DrawMode Mode;
		public int First;
		public int Count;
		public ShaderProgram Shader;
		public VertexBuffer Buffer;
	}

	public class GraphicsContext : IDisposable
	{
		private EnableMode _enable;
		private ImageRect _viewport;
		private readonly Texture2D[] _textures = new Texture2D[8];
		private readonly VertexBuffer[] _buffers = new VertexBuffer[4];

		public FrameBuffer Screen { get; private set; }
		public int FrameCount { get; private set; }
		public List<DrawRecord> Draws { get; private set; }
		public Vector4 ClearColor { get; private set; }
		public ClearMask LastClear { get; private set; }
		public DepthFuncMode DepthFunc { get; private set; }
		public bool DepthWrite { get; private set; }
		public BlendFuncMode[] BlendModes { get; private set; }
		public BlendFuncFactor[] BlendFactors { get; private set; }
		public ImageRect Scissor { get; private set; }
		public ShaderProgram ShaderProgram { get; private set; }
		public bool IsDisposed { get; private set; }

		/// <summary>
		/// colorFormat, depthFormat and multiSampleMode are ignored. Only width and height are
		/// kept, for Screen and the starting viewport.
		/// </summary>
		public GraphicsContext(int width, int height, PixelFormat colorFormat, PixelFormat depthFormat, MultiSampleMode multiSampleMode)
		{
			Screen = new FrameBuffer { Width = width, Height = height };
			_viewport = new ImageRect(0, 0, width, height);
			Draws = new List<DrawRecord>();
			BlendModes = new BlendFuncMode[2];
			BlendFactors = new BlendFuncFactor[4];
		}

		public void Dispose() { IsDisposed = true; }
		public void SwapBuffers() { FrameCount++; }
		public ImageRect GetViewport() { return _viewport; }
		public void SetViewport(int x, int y, int w, int h) { _viewport = new ImageRect(x, y, w, h); }
		/// <summary>
		/// Only the mask is stored and no buffer is filled, so ClearColor has no effect here,
		/// unlike the SDK, which clears the screen.
		/// </summary>
		public void Clear(ClearMask mask) { LastClear = mask; }
		public void SetClearColor(float r, float g, float b, float a) { ClearColor = new Vector4(r, g, b, a); }
		public EnableMode GetEnableMode() { return _enable; }
		public void SetEnableMode(EnableMode mode) { _enable = mode; }
		public bool IsEnabled(EnableMode mode) { return (_enable & mode) == mode; }
		public void Enable(EnableMode mode, bool status) { _enable = status ? _enable | mode : _enable & ~mode; }
		public void SetDepthFunc(DepthFuncMode func, bool writeMask) { DepthFunc = func; DepthWrite = writeMask; }
		public void SetBlendFunc(BlendFuncMode mode, BlendFuncFactor src, BlendFuncFactor dst)
		{
			BlendModes[0] = BlendModes[1] = mode;
			BlendFactors[0] = BlendFactors[2] = src;
			BlendFactors[1] = BlendFactors[3] = dst;
		}
		public void SetBlendFuncAlpha(BlendFuncMode mode, BlendFuncFactor src, BlendFuncFactor dst)
		{
			BlendModes[1] = mode;
			BlendFactors[2] = src;
			BlendFactors[3] = dst;
		}
		public void SetScissor(int x, int y, int w, int h) { Scissor = new ImageRect(x, y, w, h); }
		public float GetLineWidth() { return _lineWidth; }
		public void SetLineWidth(float width) { _lineWidth = width; }
		private float _lineWidth = 1.0f;
		public void SetShaderProgram(ShaderProgram program) { ShaderProgram = program; }
		public void SetTexture(int index, Texture2D texture) { _textures[index] = texture; }
		public Texture2D GetTexture(int index) { return _textures[index]; }
		public void SetVertexBuffer(int index, VertexBuffer buffer) { _buffers[index] = buffer; }

		public void DrawArrays(DrawMode mode, int first, int count)
		{
			VertexBuffer buffer = _buffers[0];
			if (ShaderProgram == null || buffer == null)
				throw new InvalidOperationException("DrawArrays needs a shader program and a vertex buffer");
			// With indices, the range is checked against IndexCount only. The index values are
			// never read or checked against VertexCount, whereas the SDK draws the vertices they
			// name.
			int max = 0 < buffer.IndexCount ? buffer.IndexCount : buffer.VertexCount;
			if (first < 0 || count < 0 || max < first + count)
				throw new ArgumentOutOfRangeException("count", "draw range past the vertex buffer");
			Draws.Add(new DrawRecord { Mode = mode, First = first, Count = count, Shader = ShaderProgram, Buffer = buffer });
		}
	}

	public class VertexBuffer : IDisposable
	{
		private readonly float[][] _streams;

		public int VertexCount { get; private set; }
		public int IndexCount { get; private set; }
		public VertexFormat[] Formats { get; private set; }
		public ushort[] Indices { get; private set; }
		public bool IsDisposed { get; private set; }

		public VertexBuffer(int vertexCount, params VertexFormat[] formats) : this(vertexCount, 0, formats) { }

		public VertexBuffer(int vertexCount, int indexCount, params VertexFormat[] formats)
		{
			VertexCount = vertexCount;
			IndexCount = indexCount;
			Formats = formats;
			Indices = new ushort[indexCount];
			_streams = new float[formats.Length][];
			for (int i = 0; i < formats.Length; i++)
				_streams[i] = new float[vertexCount * Components(formats[i])];
		}

		public void Dispose() { IsDisposed = true; }

		/// <summary>The floats of one stream as last uploaded.</summary>
		public float[] GetVertices(int stream) { return _streams[stream]; }

		public void SetVertices(int stream, Array vertices)
		{
			int n = Components(Format(stream));
			SetVertices(stream, vertices, 0, 0, Math.Min(FloatCount(vertices) / n, VertexCount));
		}

		public void SetVertices(int stream, Array vertices, int to, int from, int count)
		{
			float[] src = ToFloats(vertices);
			int n = Components(Format(stream));
			if (to < 0 || from < 0 || count < 0 || VertexCount < to + count || src.Length < (from + count) * n)
				throw new ArgumentOutOfRangeException("count", "vertex range out of the buffer or the array");
			Array.Copy(src, from * n, _streams[stream], to * n, count * n);
		}

		/// <summary>Interleaved upload: each element of the array is one vertex, read at offset with stride bytes.</summary>
		public void SetVertices(int stream, Array vertices, int offset, int stride)
		{
			float[] src = ToFloats(vertices);
			int n = Components(Format(stream));
			if (offset < 0 || stride < offset + n * 4 || src.Length * 4 < vertices.Length * stride || VertexCount < vertices.Length)
				throw new ArgumentOutOfRangeException("stride", "attribute does not fit the vertex stride");
			for (int v = 0; v < vertices.Length; v++)
				Array.Copy(src, (v * stride + offset) / 4, _streams[stream], v * n, n);
		}

		public void SetIndices(ushort[] indices)
		{
			SetIndices(indices, 0, 0, Math.Min(indices.Length, IndexCount));
		}

		public void SetIndices(ushort[] indices, int to, int from, int count)
		{
			if (to < 0 || from < 0 || count < 0 || IndexCount < to + count || indices.Length < from + count)
				throw new ArgumentOutOfRangeException("count", "index range out of the buffer or the array");
			Array.Copy(indices, from, Indices, to, count);
		}

		private VertexFormat Format(int stream)
		{
			if (stream < 0 || Formats.Length <= stream)
				throw new ArgumentOutOfRangeException("stream", "no such vertex stream");
			return Formats[stream];
		}

		private static int Components(VertexFormat format)
		{
			return (int)format;
		}

		private static int FloatCount(Array array)
		{
			return Marshal.SizeOf(array.GetType().GetElementType()) * array.Length / 4;
		}

		private static float[] ToFloats(Array array)
		{
			var result = new float[FloatCount(array)];
			GCHandle handle = GCHandle.Alloc(array, GCHandleType.Pinned);
			try { Marshal.Copy(handle.AddrOfPinnedObject(), result, 0, result.Length); }
			finally { handle.Free(); }
			return result;
		}
	}

	public class ShaderProgram : IDisposable
	{
		public byte[] Program { get; private set; }
		public Dictionary<int, string> AttributeBindings { get; private set; }
		public Dictionary<int, string> UniformBindings { get; private set; }
		/// <summary>Last value set for each uniform index (a Matrix4 or a Vector4).</summary>
		public Dictionary<int, object> UniformValues { get; private set; }

		public ShaderProgram(string filename) : this(File.ReadAllBytes(filename)) { }

		/// <summary>
		/// The bytes are only kept, not compiled, so the program knows no attribute or uniform
		/// until one is bound by index.
		/// </summary>
		public ShaderProgram(byte[] program)
		{
			Program = program;
			AttributeBindings = new Dictionary<int, string>();
			UniformBindings = new Dictionary<int, string>();
			UniformValues = new Dictionary<int, object>();
		}

		public void Dispose() { }
		public void SetAttributeBinding(int index, string name) { AttributeBindings[index] = name; }
		public void SetUniformBinding(int index, string name) { UniformBindings[index] = name; }
		public void SetUniformValue(int index, ref Matrix4 value) { UniformValues[index] = value; }
		public void SetUniformValue(int index, ref Vector4 value) { UniformValues[index] = value; }
	}

	public class Texture2D : IDisposable
	{
		public int Width { get; private set; }
		public int Height { get; private set; }
		public PixelFormat Format { get; private set; }
		public TextureFilterMode[] Filters { get; private set; }
		public byte[] Pixels { get; private set; }
		public bool IsDisposed { get; private set; }

		public Texture2D(string filename, bool mipmap) : this(File.ReadAllBytes(filename), mipmap, PixelFormat.Rgba) { }
		public Texture2D(string filename, bool mipmap, PixelFormat format) : this(File.ReadAllBytes(filename), mipmap, format) { }
		public Texture2D(byte[] fileImage, bool mipmap) : this(fileImage, mipmap, PixelFormat.Rgba) { }

		/// <summary>Reads the size from a PNG header; other data is refused as a real load would.</summary>
		public Texture2D(byte[] fileImage, bool mipmap, PixelFormat format)
		{
			// Only the width and height stored at bytes 16 and 20 of the header are read. The
			// image is not decoded, so Pixels stays null and mipmap is ignored, while the SDK
			// decodes the file into the texture.
			if (fileImage.Length < 24 || fileImage[0] != 0x89 || fileImage[1] != 'P' || fileImage[2] != 'N' || fileImage[3] != 'G')
				throw new ArgumentException("not a PNG image", "fileImage");
			Width = ReadBigEndian(fileImage, 16);
			Height = ReadBigEndian(fileImage, 20);
			Format = format;
			Filters = new TextureFilterMode[3];
		}

		public Texture2D(int width, int height, bool mipmap, PixelFormat format)
		{
			Width = width;
			Height = height;
			Format = format;
			Filters = new TextureFilterMode[3];
		}

		public void Dispose() { IsDisposed = true; }

		public void SetFilter(TextureFilterMode mag, TextureFilterMode min, TextureFilterMode mip)
		{
			Filters = new[] { mag, min, mip };
		}

		/// <summary>
		/// level is ignored, and the check assumes four bytes a pixel whatever Format is. The array
		/// is kept as given, not copied, so later writes to it show through Pixels, whereas the SDK
		/// uploads the pixels.
		/// </summary>
		public void SetPixels(int level, byte[] pixels)
		{
			if (pixels.Length < Width * Height * 4)
				throw new ArgumentException("too few pixels for the texture", "pixels");
			Pixels = pixels;
		}

		private static int ReadBigEndian(byte[] b, int at)
		{
			return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
		}
	}
}
