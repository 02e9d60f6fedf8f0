/*
 * Owns or wraps a Texture2D. The file and byte constructors and the Create overloads load a new
 * texture after releasing any held one. The Texture2D constructor wraps an existing texture, which
 * Dispose drops without disposing. SetFilter maps rTextureFilterMode to platform modes, and
 * SetTexture binds the texture to a unit on rGraphics.I's context.
 */
using System;
using System.IO;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Graphics;

namespace Alvanix.rLib
{
	public class rTexture : IDisposable
	{
		//! テクスチャ
		public Texture2D texture { get; protected set; }
		//! 横サイズ
		public int width{ get{ return texture.Width; } }
		//! 縦サイズ
		public int height{ get{ return texture.Height; } }

		/// @biref テクスチャの実態をリソースとして生成したかもったかどうか
		private bool _possession = true;

		/// <summary>
		/// texture stays null until Create is called, so width and height need a Create first.
		/// </summary>
		public rTexture()
		{

		}

		public rTexture( byte[] texture, bool mipmap=false )
		{
			this.Create( texture, mipmap );
		}

		public rTexture( string texpath, bool mipmap=false )
		{
			this.Create( texpath, mipmap );
		}
		public rTexture( string texpath, bool mipmap, rPixelFormat format )
		{
			this.Create( texpath, mipmap, format );
		}

		public rTexture( byte[] texture, bool mipmap, rPixelFormat format )
		{
			this.Create( texture, mipmap, format );
		}

		public rTexture( Texture2D texture )
		{
			this.texture = texture;
			this._possession = false;
		}

		~rTexture()
		{
			// The finalizer takes the same path as Dispose.
			this.Dispose();
		}

		public void Create( string texpath, bool mipmap=false )
		{
			// A texture held before is released first, as Dispose would.
			this.Dispose();
			texture = new Texture2D( rFile.GetContentFilePath( texpath ), mipmap );
		}

		public void Create( string texpath, bool mipmap, rPixelFormat format )
		{
			this.Dispose();
			this.texture = new Texture2D( rFile.GetContentFilePath( texpath ), mipmap, (PixelFormat)format );
		}

		public void Create( byte[] fileimage, bool mipmap )
		{
			this.Dispose();
			texture = new Texture2D( fileimage, mipmap );
		}

		public void Create( byte[] fileimage, bool mipmap, rPixelFormat format )
		{
			this.Dispose();
			texture = new Texture2D( fileimage, mipmap, (PixelFormat)format );
		}

		public void Dispose()
		{
			// A wrapped texture is dropped without being disposed.
			if( _possession )
			{
				if( this.texture != null )
				{
					//作ったリソースならちゃんと掃除してあげる
					this.texture.Dispose();
				}
			}
			this.texture = null;
			// Reset to true, so a later Create owns and will dispose its new texture.
			_possession = true;
		}

		public void SetFilter( rTextureFilterMode mag, rTextureFilterMode min, rTextureFilterMode mipmap )
		{
			// Indexed by the byte value: 0 is Disabled, 1 is Nearest and 2 is Linear; any other
			// value throws IndexOutOfRangeException.
			TextureFilterMode[] convert = { TextureFilterMode.Disabled, TextureFilterMode.Nearest, TextureFilterMode.Linear };
			this.texture.SetFilter( convert[(byte)mag], convert[(byte)min], convert[(byte)mipmap] );
		}

		public void SetTexture( int index=0 )
		{
			// The default index 0 is the unit that rGraphicsUtil binds.
			rGraphics.I.Graphics.SetTexture( index, this.texture );
		}
	}
}
