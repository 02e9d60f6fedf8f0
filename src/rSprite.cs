/*
 * Draws one textured quad or other vertex list through a shader, and can also hand its transformed
 * vertices and indices to a batching rSpritePackage. Setters for geometry, UVs, colors, indices
 * and visibility raise IsUpdate. RenderThis creates the vertex buffer on the first draw and
 * afterwards rebinds it only when that flag is set, while rSpritePackage reads and clears the same
 * flag when it rebuilds its batch. A sprite draws only once it has a shader, a texture and at
 * least one vertex.
 */
using System;
using System.Linq;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Alvanix.rLib {
	/// <summary>
	/// スプライトを表示
	/// </summary>
	public class rSprite : rRenderStage {
		protected rVerticesP3T _verticies = null;
		public rVerticesP3T Verticies {
			get {
				return this._verticies;
			}
			protected set {
				this._verticies = value;
			}
		}
		public rVerticesP3TC VerticiesColor {
			get {
				return this._verticies as rVerticesP3TC;
			}
		}
		protected rTexture _texture;
		protected rVerticesBuffer<rVerticesP3T> _vertexBuffer = null;
		protected ushort[] _indices = null;
		protected bool _isUpdate;
		protected bool _isVisible;
		public ushort[] Indices {
			get { return this._indices; }
			set {
				this._indices = value;
				this.IsUpdate = true;
			}
		}

		public int VertexNum {
			get {
				if( this.Verticies == null ) {
					return 0;
				}
				return this.Verticies.Count;
			}
		}
		public int IndexNum {
			get {
				if( this.Indices != null ) {
					return this.Indices.Length;
				}
				return 0;
			}
		}

		public rShader Shader {
			get;
			set;
		}

		public rTexture Texture {
			get { return this._texture; }
		}

		public rDrawMode DrawMode {
			get;
			set;
		}

		public override bool IsVisible {
			get {
				return base.IsVisible;
			}
			set {
				// Marks the sprite dirty only when visibility actually flips, so a package
				// containing it rebuilds to add or drop its vertices; a flag that is already set
				// stays set.
				this.IsUpdate = this.IsUpdate || (value != base.IsVisible);
				base.IsVisible = value;
			}
		}

		public bool IsUpdate {
			get { return this._isUpdate; }
			set { this._isUpdate = value; }
		}

		/// <summary>
		/// const
		/// </summary>
		public rSprite( bool color ) : base("Sprite") {
			// The color flag picks the vertex layout once; SetColor does nothing on a sprite built
			// without it.
			if(color)	this.Verticies = new rVerticesP3TC();
			else		this.Verticies = new rVerticesP3T();

			this.IsUpdate = true;
			this.IsVisible = true;
			this.DrawMode = rDrawMode.TriangleStrip;
		}
		~rSprite() {
			this.Dispose();
		}

		#region - Dispose / OverRide rRenderStage -
		public override void Dispose() {
			//リソース破棄（頂点・インデックス）
			this.Verticies.Dispose();
			this.Indices = null;
			if( this._vertexBuffer != null ) {
				this._vertexBuffer.Dispose();
				this._vertexBuffer = null;
			}
				
			base.Dispose();
		}	//public override void Dispose()






		/// <summary>
		/// The first draw creates and binds the buffer; later draws rebind only when IsUpdate is
		/// set and then clear it, so edits made between frames reach the buffer once.
		/// </summary>
		protected override void RenderThis() {
			if( this.Shader != null &&
			    this.Verticies != null && this._texture != null && 0 < this.Verticies.Count ) {
				if(this._vertexBuffer == null) {
					this._vertexBuffer = new rVerticesBuffer<rVerticesP3T>();
					this._vertexBuffer.Bind(this.Verticies, this.Indices);
				} else if(this._isUpdate) {
					this._vertexBuffer.Bind(this.Verticies, this.Indices);
					this._isUpdate = false;
				}
				this._texture.SetTexture(0);
				this.Shader.SetParameter( 0, rGraphics.I.Camera.Matrix*rGraphics.I.Matrix );
				this.Shader.Set();
				this._vertexBuffer.Draw( this.DrawMode );
			}
		}	//protected override void RenderThis()
		#endregion



		#region - Verticies Method -
		// 左上anchor位置から幅1,高さ1の矩形を設定
		public void SetRectVertex( rAnchor.At anchor, bool isIndex ) {
			this.SetRectVertex(1f, 1f, anchor, isIndex);
		}
		// 左上anchor位置から幅width,高さheightの矩形を設定
		public void SetRectVertex( float width, float height, rAnchor.At anchor, bool isIndex ) {
			// Corners go in the order (x,y), (x,y+h), (x+w,y), (x+w,y+h), which lets a triangle
			// strip cover the rectangle with two triangles, 0-1-2 and 1-2-3.
			rVector3 pos = new rVector3( rAnchor.AnchorPos( rVector2.Zero, width, height, anchor, rAnchor.At.UpperLeft ), 0f);
			this.Verticies.Pos = new rVector3[] {
				new rVector3( pos.x, pos.y, 0f ),
				new rVector3( pos.x,pos.y+height, 0f ),
				new rVector3( pos.x+width, pos.y, 0f ),
				new rVector3( pos.x+width,pos.y+height, 0f ),
			};
			// Existing UVs are kept, so a region chosen earlier with SetTexture survives a resize;
			// only a sprite without UVs gets the full 0..1 range.
			if(this.Verticies.Tex == null) {
				this.Verticies.Tex = new rVector2[] {
					new rVector2(0, 0),
					new rVector2(0, 1),
					new rVector2(1, 0),
					new rVector2(1, 1),
				};
			}
			if( this._verticies is rVerticesP3TC ) {
				rVerticesP3TC verC = this._verticies as rVerticesP3TC;
				verC.Color = new rVector4[4];
				for(int i=0; i<verC.Color.Length; i++) {
					verC.Color[i] = rColors.White;
				}
			}
			if( isIndex ) {
				// With indices the quad is drawn as two explicit triangles, 0,1,2 and 2,1,3, which
				// is also what rSpritePackage needs to merge it into its triangle list.
				this.Indices = new ushort[] {
					0,1,2, 2,1,3,
				};
				this.DrawMode = rDrawMode.Triangles;
			} else {
				this.Indices = null;
				this.DrawMode = rDrawMode.TriangleStrip;
			}
			this.IsUpdate = true;
		}
		#endregion


		#region - Matrix Method -
		public void SetZ(float z) {
			for(int i=0; i<this.Verticies.Pos.Length; i++ ) {
				this.Verticies.Pos[i].z = z;
			}
			this.IsUpdate = true;
		}
		#endregion





		#region - VerticesColor Method -
		public void SetColor(rVector4 col) {
			rVerticesP3TC vertC = this._verticies as rVerticesP3TC;
			if( vertC != null && vertC.Color != null ) {
				for( int i=0; i<this.Verticies.Count; i++ ) {
					vertC.Color[i] = col;
				}
				this.IsUpdate = true;
			}
		}
		#endregion



		#region - Verticies Texture Method -
		public void SetTexture( rTexture tex ) {
			this._texture = tex;
			this.IsUpdate = true;
		}
		// 使い方に注意が必要
		public void SetTexture( rTexture tex, bool pixelPerfect ) {
			this._texture = tex;
			// Pixel-perfect writes the texture size into the scale entries M11 and M22, so a unit
			// quad from SetRectVertex is drawn at the texture's pixel size, for example 64 by 32.
			if( pixelPerfect ) {
				this.Matrix.M11 = tex.width;
				this.Matrix.M22 = tex.height;
			}
			this.IsUpdate = true;
		}
		/// <summary>
		/// テクスチャのUVを設定
		/// </summary>
		/// <param name="texture">テクスチャ</param>
		/// <param name="left">左</param>
		/// <param name="w">幅</param>
		/// <param name="top">上</param>
		/// <param name="h">高さ</param>
		public void SetTexture( rTexture texture, float left, float w, float top, float h, bool pixelPerfect ) {
			this._texture = texture;
			if(texture == null)	return;
			if(this.Verticies.Tex == null) {
				this.Verticies.Tex = new rVector2[4];
			}
			rVector2[] tex = this.Verticies.Tex;
			tex[0].X = tex[1].X = left;
			tex[2].X = tex[3].X = left + w;
			tex[0].Y = tex[2].Y = top;
			tex[1].Y = tex[3].Y = top + h;
			// Here w and h are fractions of the texture, so the scale is that fraction of its
			// pixel size: w = 0.25 on a 256-wide texture gives M11 = 64.
			if(pixelPerfect) {
				this.Matrix.M11 = w * texture.width;
				this.Matrix.M22 = h * texture.height;
			}
			this.IsUpdate = true;
		}
		/// <summary>
		/// ピクセル単位でテクスチャUVを指定
		/// </summary>
		public void SetTexture( rTexture texture, int left, int w, int top, int h, bool pixelPerfect ) {
			this._texture = texture;
			if(texture == null)	return;
			if(this.Verticies.Tex == null) {
				this.Verticies.Tex = new rVector2[4];
			}
			rVector2[] tex = this.Verticies.Tex;
			// Pixel rectangles become 0..1 UVs: left 16 and width 32 on a 128-wide texture give U
			// from 0.125 to 0.375, and top 0 and height 32 on a 64-high texture give V from 0 to
			// 0.5.
			tex[0].X = tex[1].X = (float)left / texture.width;
			tex[2].X = tex[3].X = (float)(left+w) / texture.width;
			tex[0].Y = tex[2].Y = (float)top / texture.height;
			tex[1].Y = tex[3].Y = (float)(top+h) / texture.height;
			if(pixelPerfect) {
				this.Matrix.M11 = w;
				this.Matrix.M22 = h;
			}
			IsUpdate = true;
		}
		/// <summary>
		/// ピクセル単位でテクスチャUVを指定
		/// </summary>
		public void SetTextureRect( rTexture texture, float left, float w, float top, float h, bool pixelPerfect ) {
			this._texture = texture;
			if(texture == null)	return;
			if(this.Verticies.Tex == null) {
				this.Verticies.Tex = new rVector2[4];
			}
			rVector2[] tex = this.Verticies.Tex;
			tex[0].X = tex[1].X = left / texture.width;
			tex[2].X = tex[3].X = (left+w) / texture.width;
			tex[0].Y = tex[2].Y = top / texture.height;
			tex[1].Y = tex[3].Y = (top+h) / texture.height;
			if(pixelPerfect) {
				this.Matrix.M11 = w;
				this.Matrix.M22 = h;
			}
			this.IsUpdate = true;
		}
		/// <summary>
		/// 垂直反転
		/// </summary>
		public void FlipV() {
			rVector2[] tex = this.Verticies.Tex;
			if(tex != null) {
				// Exchanges the top and bottom V values; vertices 0 and 2 share one V, and 1 and 3
				// share the other.
				float swap = tex[0].Y;
				tex[0].Y = tex[2].Y = tex[1].Y;
				tex[1].Y = tex[3].Y = swap;
				this.IsUpdate = true;
			}
		}
		/// <summary>
		/// 水平反転
		/// </summary>
		public void FlipH() {
			rVector2[] tex = this.Verticies.Tex;
			if(tex != null) {
				float swap = tex[0].X;
				tex[0].X = tex[1].X = tex[2].X;
				tex[2].X = tex[3].X = swap;
				this.IsUpdate = true;
			}
		}
		/// <summary>
		/// フォントのUV回転
		/// </summary>
		public void FontFlipV() {
			rVector2[] tex = this.Verticies.Tex;
			if(tex != null) {
				for( int i=0; i<tex.Length; i++ ) {
					// Mirrors each V about the middle of the texture: 0.25 becomes 0.75, turning
					// the full 0..1 range upside down.
					tex[i].Y = 1 - tex[i].Y;
				}
				this.IsUpdate = true;
			}
		}
		#endregion


		#region - Package Method -
		/// <summary>
		/// パッキング
		/// </summary>
		public int SetVertex( rVerticesP3T verticies, int start ) {
			// Writes this sprite's vertices into the package arrays from start on. Each position
			// is moved into package space by this sprite's Matrix, the transformed vector plus the
			// AxisW translation, so the whole batch can be drawn with one shared matrix.
			rVector3[] vertices = verticies.Pos;
			rVector2[] texs = verticies.Tex;
			
			rVector3[] v = this.Verticies.Pos;
			rVector2[] t = this.Verticies.Tex;
			
			// A sprite without positions or UVs contributes nothing and returns 0, so the caller's
			// vertex offset does not move.
			if(v == null || t == null)	return 0;
			
			for(int i=0; i<v.Length; i++) {
				vertices[start + i] = this.Matrix.TransformVector(v[i]) + this.Matrix.AxisW;
				texs[start + i] = t[i];
			}
			
			if(verticies is rVerticesP3TC && Verticies is rVerticesP3TC) {
				rVector4[] cols = (Verticies as rVerticesP3TC).Color;
				rVector4[] colors = (verticies as rVerticesP3TC).Color;
				for(int i=0; i<cols.Length; i++) {
					colors[start + i] = cols[i];
				}
			}
			return v.Length;
		}
		public int SetIndex( ushort[] indices, int start, int vertexIdx) {
			if(this.Indices == null)	return 0;
			
			for(int i=0; i<this.Indices.Length; i++ ) {
				// Indices are shifted by the sprite's first vertex in the package: with vertexIdx
				// 4, the quad's 0,1,2,2,1,3 becomes 4,5,6,6,5,7.
				indices[start + i] = (ushort)( vertexIdx + this.Indices[i] );
			}
			return this.Indices.Length;
		}
		#endregion

	}	//public class rSprite : rRenderStage
}	//namespace Alvanix.rLib
