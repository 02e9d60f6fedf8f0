using System;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;

namespace Alvanix.rLib
{
	/// <summary>
	/// Text drawn by a font into an image, shown as a sprite of the texture made from it.
	/// </summary>
	public class rFontText : rSprite
	{
		private rFont _font;

		/// <summary>
		/// Pixel size of the text; the font's size until set.
		/// </summary>
		public int Height { get; set; }

		/// <summary>
		/// Where Set placed the text and how large it is.
		/// </summary>
		public rRect Bounds { get; private set; }

		public rFontText( rFont font, bool color ) : base( color )
		{
			_font = font;
			Height = font.Size;
			Shader = color ? rGraphics.I.SpriteColorShader : rGraphics.I.SpriteShader;
		}

		/// <summary>
		/// Draws text (lines split at '\n') at x,y,z in color; pixelPerfect sizes the quad to the
		/// text's pixels, otherwise the quad keeps the scale it has.
		/// </summary>
		public void Set( string text, float x, float y, float z, rVector4 color, bool pixelPerfect )
		{
			Font font = _font.GetFont( Height );
			string[] lines = text.Split( '\n' );
			int lineHeight = font.Metrics.Height;
			int width = 1;
			foreach( string line in lines )
			{
				width = Math.Max( width, font.GetTextWidth( line ) );
			}
			int height = Math.Max( 1, lineHeight * lines.Length );

			var image = new Image( ImageMode.Rgba, new ImageSize( width, height ), new ImageColor( 0, 0, 0, 0 ) );
			for( int i = 0; i < lines.Length; i++ )
			{
				image.DrawText( lines[i], new ImageColor( 255, 255, 255, 255 ), font, new ImagePosition( 0, i * lineHeight ) );
			}
			var texture = new Texture2D( width, height, false, PixelFormat.Rgba );
			texture.SetPixels( 0, image.ToBuffer() );
			image.Dispose();
			if( Height != _font.Size ) font.Dispose();

			FreeTexture();
			SetRectVertex( rAnchor.At.UpperLeft, false );
			SetTexture( new rTexture( texture ), pixelPerfect );
			SetColor( color );
			Matrix.M41 = x;
			Matrix.M42 = y;
			Matrix.M43 = z;
			Bounds = new rRect( x, y, width, height );
		}

		public override void Dispose()
		{
			FreeTexture();
			base.Dispose();
		}

		private void FreeTexture()
		{
			if( Texture != null && Texture.texture != null )
			{
				Texture.texture.Dispose();
				Texture.Dispose();
			}
		}
	}
}
