using System;
using Sce.PlayStation.Core.Imaging;

namespace Alvanix.rLib
{
	/// <summary>
	/// A font of the system at a pixel size and style; it makes the text objects drawn with it.
	/// </summary>
	public class rFont : IDisposable
	{
		private Font Font { get; set; }
		public int Size { get; private set; }
		private rFontStyle Style { get; set; }
		private FontAlias _alias;

		public rFont( FontAlias alias, int size, rFontStyle style )
		{
			_alias = alias;
			Size = size;
			Style = style;
			Font = new Font( alias, size, (FontStyle)style );
		}

		public void Dispose()
		{
			Font.Dispose();
		}

		/// <summary>
		/// color picks vertex colours for the text sprite, so Set's colour tints it.
		/// </summary>
		public rFontText CreateFontText( bool color )
		{
			return new rFontText( this, color );
		}

		/// <summary>
		/// The same face and style at another pixel size.
		/// </summary>
		internal Font GetFont( int size )
		{
			return size == Size ? Font : new Font( _alias, size, (FontStyle)Style );
		}
	}
}
