// Stand-in for the PlayStation Mobile SDK runtime (Sce.PlayStation.Core.Imaging): a font that measures
// text from its size and an RGBA image that text is drawn into as one filled cell per character.
using System;

namespace Sce.PlayStation.Core.Imaging
{
	/// <summary>
	/// Imitates the SDK's imaging types: Font measures text from its size alone, and Image paints
	/// each non-space character as one solid block the font's height tall, where the SDK measures
	/// and draws real glyph shapes.
	/// </summary>
	public struct ImageRect
	{
		public int X, Y, Width, Height;

		public ImageRect(int x, int y, int width, int height)
		{
			X = x; Y = y; Width = width; Height = height;
		}
	}

	public struct ImageSize
	{
		public int Width, Height;

		public ImageSize(int width, int height)
		{
			Width = width; Height = height;
		}
	}

	public struct ImagePosition
	{
		public int X, Y;

		public ImagePosition(int x, int y)
		{
			X = x; Y = y;
		}
	}

	public struct ImageColor
	{
		public int R, G, B, A;

		public ImageColor(int r, int g, int b, int a)
		{
			R = r; G = g; B = b; A = a;
		}
	}

	public enum ImageMode { Rgba }
	public enum FontAlias { System }
	public enum FontStyle { Regular, Bold, Italic }

	public struct FontMetrics
	{
		public int Height;
	}

	public class Font : IDisposable
	{
		public int Size { get; private set; }
		public FontStyle Style { get; private set; }
		public FontMetrics Metrics { get { return new FontMetrics { Height = Size }; } }

		public Font(FontAlias alias, int size, FontStyle style)
		{
			Size = size;
			Style = style;
		}

		/// <summary>Half the size for a single-byte character, the whole size for any other.</summary>
		public int GetTextWidth(string text)
		{
			int width = 0;
			foreach (char c in text)
				width += c < 0x100 ? (Size + 1) / 2 : Size;
			return width;
		}

		public void Dispose() { }
	}

	public class Image : IDisposable
	{
		private readonly byte[] _pixels;

		public ImageSize Size { get; private set; }

		public Image(ImageMode mode, ImageSize size, ImageColor color)
		{
			Size = size;
			_pixels = new byte[size.Width * size.Height * 4];
			Fill(0, 0, size.Width, size.Height, color);
		}

		public void DrawText(string text, ImageColor color, Font font, ImagePosition position)
		{
			int x = position.X;
			foreach (char c in text)
			{
				int w = font.GetTextWidth(c.ToString());
				if (!char.IsWhiteSpace(c))
					Fill(x, position.Y, w, font.Metrics.Height, color);
				x += w;
			}
		}

		public byte[] ToBuffer() { return (byte[])_pixels.Clone(); }

		public void Dispose() { }

		private void Fill(int x, int y, int w, int h, ImageColor color)
		{
			for (int py = Math.Max(y, 0); py < Math.Min(y + h, Size.Height); py++)
			{
				for (int px = Math.Max(x, 0); px < Math.Min(x + w, Size.Width); px++)
				{
					int i = (py * Size.Width + px) * 4;
					_pixels[i] = (byte)color.R;
					_pixels[i + 1] = (byte)color.G;
					_pixels[i + 2] = (byte)color.B;
					_pixels[i + 3] = (byte)color.A;
				}
			}
		}
	}
}
