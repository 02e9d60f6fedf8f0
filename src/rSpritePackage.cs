/*
 * Batches many rSprite objects into one vertex and index buffer and draws them with a single
 * texture and shader. Adding or removing sprites sets _update. RenderThis then, or whenever any
 * member sprite reports IsUpdate, rebuilds the batch from the visible sprites only, in list order,
 * and clears their flags.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Alvanix.rLib {
	/// <summary>
	/// 同種のSpriteをまとめて一回の描画
	/// </summary>
	public class rSpritePackage : rRenderStage {
		public rVerticesP3T Verticies {
			get;
			protected set;
		}
		public ushort[] Indicies {
			get;
			set;
		}
		public rShader Shader {
			get;
			set;
		}
		public rTexture Texture {
			get;
			set;
		}
		
		private List<rSprite> _spriteList = new List<rSprite>();
		private bool _update;	// 更新必要フラグ
		protected rVerticesBuffer<rVerticesP3T>	_vertexBuffer = null;
		private int _vertexNum;
		
		public rSpritePackage( bool color ) : base("SpritePackage") {
			if( color ) {
				this.Verticies = new rVerticesP3TC();
			} else {
				this.Verticies = new rVerticesP3T();
			}
		}
		~rSpritePackage() {
			this.Dispose();
		}
		
		#region - Dispose / OverRide rRenderStage -
		public override void Dispose() {
			//リソース破棄（頂点・テクスチャ）
			this.Verticies.Dispose();
			this.Indicies = null;
			if( this._vertexBuffer != null ) {
				this._vertexBuffer.Dispose();
				this._vertexBuffer = null;
			}
			this.Shader = null;
			this.Texture = null;
			
			base.Dispose();
		}	//public override void Dispose()
		
		protected override void RenderThis() {
			if( this._spriteList.Count <= 0 )	return;
			// When nothing is visible, nothing is drawn and the batch is left as it was, even if
			// it is marked for rebuilding.
			if( !this._spriteList.Exists(sp => sp.IsVisible) )	return;
			// Rebuilds the whole batch, not only the changed sprite; sizes are sums over visible
			// sprites, so two indexed quads give 8 vertices and 12 indices.
			if( this._update || this._spriteList.Exists(sp => sp.IsUpdate) ) {
				// 同期必要な頂点、インデックスの最大数を取得
				int maxVertexNum = 0;
				int maxIndexNum = 0;
				List<rSprite> visibleList = this._spriteList.FindAll(sp => sp.IsVisible);
				foreach( rSprite sp in visibleList ) {
					maxVertexNum += sp.VertexNum;
					maxIndexNum  += sp.IndexNum;
					sp.IsUpdate = false;
				}
				this._vertexNum = maxVertexNum;
				if( 0 < maxVertexNum ) {
					// Arrays are reallocated only when a total changes, so moving a sprite reuses
					// them.
					if( this.Verticies.Count != maxVertexNum ) {
						this.Verticies.Create( maxVertexNum );
					}
					if( maxIndexNum <= 0 ) {
						this.Indicies = null;
					} else if( this.Indicies == null || this.Indicies.Length != maxIndexNum ) {
						this.Indicies = new ushort[maxIndexNum];
					}
					// 同期
					int vertexStart = 0;
					int indexStart = 0;
					foreach( rSprite sp in visibleList ) {
						// Indices are written before vertices because SetIndex needs vertexStart
						// as it was before this sprite's vertices are added.
						indexStart += sp.SetIndex( this.Indicies, indexStart, vertexStart );
						vertexStart += sp.SetVertex( this.Verticies, vertexStart );
					}

					if(this._vertexBuffer == null) {
						this._vertexBuffer = new rVerticesBuffer<rVerticesP3T>();
					}
					// 頂点情報／インデックスをVerticesBufferにバインド
					this._vertexBuffer.Create( this.Verticies, maxIndexNum, false );
					this._vertexBuffer.Bind( this.Verticies, 0, 0, maxVertexNum );
					this._vertexBuffer.BindIndex( this.Indicies, 0, 0, maxIndexNum );
				}
				this._update = false;
			}
			
			// Draw
			if( 0 < this._vertexNum && this.Shader != null
			     && this.Verticies != null && this.Texture != null ) {
				this.Texture.SetTexture(0);
				this.Shader.SetParameter( 0, rGraphics.I.Camera.Matrix * rGraphics.I.Matrix );
				this.Shader.Set();
				// Always drawn as an indexed triangle list, so a sprite contributes triangles only
				// through its own Indices.
				this._vertexBuffer.Draw( rDrawMode.Triangles );
			}
		}
		#endregion
		
		/// <summary>
		/// Sprite追加
		/// </summary>
		public void AddSprite( rSprite sp ) {
			if(sp == null)	return;
			this._spriteList.Add( sp );
			// A null sprite is ignored; the same sprite added twice is packed twice, and
			// RemoveSprite takes out one copy per call.
			this._update = true;
		}
		/// <summary>
		/// Sprite削除
		/// </summary>
		public void RemoveSprite( rSprite sp ) {
			if( this._spriteList.Contains( sp ) ) {
				this._spriteList.Remove( sp );
				this._update = true;
			}
		}
		/// <summary>
		/// Sprite全削除
		/// </summary>
		public void RemoveSpriteAll() {
			this._spriteList.Clear();
			this._update = true;
		}
		
		
	}	//public class rSpritePackage : rRenderStage
}	//namespace Alvanix.rLib
