/*
 * A single shared object wrapping a GraphicsContext. It holds the current context, the camera and
 * world Matrix that shader helpers multiply in, the built-in shaders, the unit quad buffers, a
 * stack of world matrices, a stack of enable-mode states, and screen-size ratios. Initialize must
 * run before drawing: it stores the context, builds the buffers, loads four shader programs from
 * assembly resources and seeds the matrix stack with identity, which PopMatrix relies on. The
 * state wrappers act on whichever context is current, so after ChangeGraphicsContext they affect
 * the newly selected one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;

namespace Alvanix.rLib
{
	public class rGraphics
	{
		//====================================================================================
		//	static
		//====================================================================================
		/// @brief インスタンスを返す
		public static rGraphics I
		{
			get
			{
				// Built on first access. After DestroyInstance, the next access builds a fresh
				// object with none of the earlier state, which must be initialized again.
				if ( sInstance == null )
				{
					sInstance = new rGraphics();
				}
				return sInstance;
			}
		}
	
		/// @brief 解放
		public static void DestroyInstance()
		{
			// Only the static reference is dropped; the shaders and buffers held by the old
			// instance are not disposed here.
			sInstance = null;
		}

		//====================================================================================
		// Property
		//====================================================================================
		/// @brief GraphicsContextを返す
		public GraphicsContext Graphics{ get{ return _graphics; } }

		/// @brief カメラをセットする
		public rCamera Camera { get; set; }

		/// @brief 行列のマトリックスを追加
		public void PushMatrix( ref rMatrix4 m )
		{
			_matrixStack.Push( m );
			// Matrix becomes m itself, not m times the previous top, so a nested caller must pass
			// an already combined matrix.
			this.Matrix = m;
		}

		/// @brief 行列のマトリックスを取り出し
		public void PopMatrix()
		{
			// Each PopMatrix should pair with a PushMatrix. Popping the identity seeded by
			// Initialize leaves the stack empty, and Stack.Peek throws InvalidOperationException
			// on an empty stack.
			_matrixStack.Pop();
			this.Matrix = _matrixStack.Peek();
		}

		/// <summary>
		/// Returns the number to pass to ChangeGraphicsContext. The first context goes only into
		/// _graphics and gets 0. The second builds the list holding both and gets 1. Later ones get
		/// their list position. Only the first call changes the current context.
		/// </summary>
		public int AddGraphicsContexte( GraphicsContext g )
		{
			if( _graphics == null )
			{
				_graphics = g;
				return 0;
			}

			if( _graphicList == null )
			{
				_graphicList = new List<GraphicsContext>{ _graphics, g };
			}
			else
			{
				_graphicList.Add( g );
			}

			// Count-1 is the index of g, which was just appended.
			return _graphicList.Count-1;
		}

		public bool ChangeGraphicsContext( int no )
		{
			// Before a second context is added the list is null, and this returns false, as it
			// does for a number out of range.
			if( _graphicList == null || no < 0 || _graphicList.Count <= no )
			{
				return false;	//想定範囲外
			}
			// The list is not changed; later calls through this class go to the selected context.
			_graphics = _graphicList[no];
			return true;

		}


		public void Initialize( GraphicsContext gc )
		{
			//グラフィック再設定
			_graphics = gc;

			//メッシュ
			vertex1x1 = new VertexBuffer( 4, VertexFormat.Float3 );
			// A unit square centred on the origin, with corners in zigzag order: top-left,
			// bottom-left, top-right, bottom-right. Its side of 1 lets callers scale it to any
			// width and height.
			vertex1x1.SetVertices( 0, new float[]{ -0.5f,  0.5f, 0.0f, 
			                                        -0.5f, -0.5f, 0.0f, 
			                                         0.5f,  0.5f, 0.0f, 
			                                         0.5f, -0.5f, 0.0f} );
			vertex1x1tex = new VertexBuffer( 4, VertexFormat.Float3, VertexFormat.Float2 );
			// Only the positions are filled here; the Float2 texture-coordinate stream is left
			// unset.
			vertex1x1tex.SetVertices( 0, new float[] { -0.5f,  0.5f, 0.0f, 
			                                         -0.5f, -0.5f, 0.0f, 
			                                          0.5f,  0.5f, 0.0f, 
			                                          0.5f, -0.5f, 0.0f} );
			//マトリックススタック
			_matrixStack = new Stack<rMatrix4>();
			// Identity sits at the bottom, so a PopMatrix matching the first push restores Matrix
			// to identity through Peek.
			_matrixStack.Push( rMatrix4.Identity );
			

			//デフォルトシェーダーの読み込み
			byte[] simpleCol = rFile.GetAssemblyFile( "Alvanix.rLib.shaders.Simple.cgx" );
			string[] simpleColAttribute = new string[] { "a_Position" };
			string[] simpleColUniform = new string[] { "WorldViewProj", "MaterialColor" };
			// Names bind in array order, so uniform 0 is WorldViewProj and uniform 1 is
			// MaterialColor, which are the indices rGraphicsUtil passes.
			SimpleColorShader = new rShader( simpleCol, simpleColAttribute, simpleColUniform );


			byte[] vertexCol = rFile.GetAssemblyFile( "Alvanix.rLib.shaders.VertexColor.cgx" );
			string[] vertexColAttribute = new string[] { "a_Position", "a_Color" };
			string[] vertexColUniform = new string[] { "WorldViewProj" };
			VertexColorShader= new rShader( vertexCol, vertexColAttribute, vertexColUniform );

			byte[] sprite = rFile.GetAssemblyFile( "Alvanix.rLib.shaders.Sprite.cgx" );
			string[] spriteAttribute = new string[] { "a_Position", "a_TexCoord" };
			string[] spriteUniform = new string[] { "WorldViewProj" };
			SpriteShader = new rShader( sprite, spriteAttribute, spriteUniform );

			byte[] spriteCol = rFile.GetAssemblyFile( "Alvanix.rLib.shaders.SpriteColor.cgx" );
			string[] spriteColAttribute = new string[] { "a_Position", "a_TexCoord", "a_VertexColor" };
			string[] spriteColUniform = new string[] { "WorldViewProj" };
			SpriteColorShader = new rShader( spriteCol, spriteColAttribute, spriteColUniform );

			//画面設定
			ImageRect size = _graphics.GetViewport();
			// ScreenSize comes from the viewport of the context just set; SetTargetScreenSize then
			// derives the ratios from it.
			this.ScreenSize = new rVector2( size.Width, size.Height );
			
			this.SetTargetScreenSize();
		}

		
		/// @brief ターゲットサイズを変更したときはこれで
		public void SetTargetScreenSize()
		{
			// ScreenRate is viewport size over Graphics.Screen size. A 960x544 viewport on a
			// 480x272 screen gives (2, 2).
			this.ScreenRate = new rVector2( this.ScreenSize.x / width, this.ScreenSize.y / height );
			// Keeps the viewport's aspect ratio at the screen's height. A 960x544 viewport with
			// screen height 272 gives (480, 272).
			this.ScreenPixelCount = new rVector2( this.ScreenSize.x * this.height / this.ScreenSize.y,
			                                      this.height );
			// Stored for GetScreenFitRate() and refreshed on each call of this method.
			_screenFitRate = rResolutionFit.resolutionFittingRate;
		}

		/// @brief 1m四方のバーテックスバッファ
		public VertexBuffer vertex1x1 { get; private set; }
		/// @brief 1m四方のバーテックスバッファ(テクスチャ付き)
		public VertexBuffer vertex1x1tex { get; private set; }
		/// @brief 現在の画面サイズ（幅）を取得する。
		public float width { get{ return Graphics.Screen.Width; } }
		/// @brief 現在の画面サイズ（高さ）を取得する。
		public float height{ get{ return Graphics.Screen.Height; } }



		//====================================================================================
		//	グラフィックス機能
		//====================================================================================
		//! デプスバッファをクリアする
		public void ClearDepthBuffer()
		{
			_graphics.Clear( ClearMask.Depth );
		}

		//! クリアカラーをセットする。
		public void SetClearColor( float r, float g, float b, float a )
		{
			_graphics.SetClearColor( r, g, b, a );
		}

		//! 現在のレンダリングステートを保存する
		public void PushRenderState()
		{
			// Saves the whole enable state for PopRenderState. Calls must pair, because Pop on an
			// empty stack throws InvalidOperationException.
			_enableMode.Push( _graphics.GetEnableMode() );
		}

		//! レンダリングステートを復帰する
		public void PopRenderState()
		{
			_graphics.SetEnableMode( _enableMode.Pop() );
		}

		//! デプスチェックの有効設定
		public bool DepthTest
		{
			get{ return _graphics.IsEnabled( EnableMode.DepthTest ); }
			// Toggles one enable flag of the current context only.
			set{ _graphics.Enable( EnableMode.DepthTest, value ); }
		}

		//! シザーチェックの有効設定
		public bool ScissorTest
		{
			get{ return _graphics.IsEnabled( EnableMode.ScissorTest ); }
			set{ _graphics.Enable( EnableMode.ScissorTest, value ); }
		}

		//! フェイスカリングの有効設定
		public bool CullFace
		{
			get{ return _graphics.IsEnabled( EnableMode.CullFace ); }
			set{ _graphics.Enable( EnableMode.CullFace, value ); }
		}

		//! アルファブレンドの有効設定
		public bool AlphaBlend
		{
			get{ return _graphics.IsEnabled( EnableMode.Blend ); }
			set{ _graphics.Enable( EnableMode.Blend, value ); }
		}

		//! デプス関数、デプスマスク値を設定する
		//! @param	mode		[in]デプスチェックモード
		//! @param	writeMask	[in]デプスの書き込み有効化フラグ
		public void SetDepthFunc( rDepthFuncMode mode, bool writeMask )
		{
			// The cast relies on rDepthFuncMode having the same numeric values as DepthFuncMode;
			// the blend casts below rely on the same.
			_graphics.SetDepthFunc( (DepthFuncMode)mode, writeMask );
		}

		//! 色のブレンドモードとブレンド係数を設定する。
		//! @param	mode		[in]ブレンドモード
		//! @param	source		[in]ソースブレンド係数
		//! @param	dest		[in]デストブレンド係数
		public void SetBlendFunc( rBlendFuncMode mode, rBlendFuncFactor source, rBlendFuncFactor dest )
		{
			_graphics.SetBlendFunc( (BlendFuncMode)mode, (BlendFuncFactor)source, (BlendFuncFactor)dest );
		}

		//! アルファのブレンドモードとブレンド係数を設定する。
		//! @param	mode		[in]ブレンドモード
		//! @param	source		[in]ソースブレンド係数
		//! @param	dest		[in]デストブレンド係数
		public void SetBlendFuncAlpha( rBlendFuncMode mode, rBlendFuncFactor source, rBlendFuncFactor dest )
		{
			_graphics.SetBlendFuncAlpha( (BlendFuncMode)mode, (BlendFuncFactor)source, (BlendFuncFactor)dest );
		}

		//! シザー範囲をセットします。
		//!	範囲外のピクセルへの書き込みを行わないようにします。
		//! @param	x	[in]ウィンドウx座標
		//! @param	y	[in]ウィンドウy座標
		//! @param	w	[in]ウィンドウ幅
		//! @param	h	[in]ウィンドウ高さ
		public void SetScissor( int x, int y, int w, int h )
		{
			_graphics.SetScissor( x, y, w, h );
		}

		/// @brief カメラの設定からシザー範囲をセットします。
		/// @int x
		/// @int y
		/// @int w
		/// @int h
		public void SetScissor( rCamera camera, int x, int y, int w, int h )
		{
			// The rect passes through the camera's AllMatrix into window coordinates. y is then
			// measured from the bottom: with height 544, a rect at y 100 with height 50 gives a
			// scissor y of 544 - 150 = 394.
			rRect rect = camera.AllMatrix.TransformPoint( new rRect( x, y ,w, h ) );
			_graphics.SetScissor( (int)rect.x, (int)(rGraphics.I.height - ( rect.y+rect.height )),
			                    (int)rect.width, (int)rect.height );
		}
		

		//! 線の太さをセットする
		//!	@param	width	[in]太さ
		public float LineWidth
		{
			get{ return _graphics.GetLineWidth(); }
			set{ _graphics.SetLineWidth( value ); }
		}

		public rShader SimpleColorShader { get ; private set; }

		public rShader VertexColorShader { get ; private set; }

		public rShader SpriteShader { get ; private set; }

		public rShader SpriteColorShader  { get; private set; }

		/// <summary>
		/// The world matrix placed between the camera and the model in shader helpers. PushMatrix
		/// and PopMatrix overwrite it, and it can also be assigned directly.
		/// </summary>
		public rMatrix4 Matrix = rMatrix4.Identity;

		//====================================================================================
		// privete
		//====================================================================================
		/// @brief コンストラクタ
		protected rGraphics() {}

		//! レンダリングステートのスタック
		private Stack<EnableMode> _enableMode = new Stack<EnableMode>();

		/// @brief 画面サイズ
		public rVector2 ScreenSize  { get; private set; }

		/// @brief ターゲットのサイズ
		public rVector2 TargetScreenSize  { get; set; }

		/// @brief レンダリングターゲットピクセル数
		public rVector2 ScreenPixelCount  { get; private set; }

		/// @brief 画面とレンダーターゲットの比
		public rVector2 ScreenRate  { get; private set; }
		/// <summary>
		/// The camera is ignored; the result is always (1, 1).
		/// </summary>
		public rVector2 GetScreenFitRate( rCamera camera )
		{
			return rVector2.One;
		}

		public rVector2 GetScreenFitRate()
		{
			return _screenFitRate;
		}

		/// @brief マトリックスのスタック
		protected Stack<rMatrix4> _matrixStack { get; private set; }

		private rVector2 _screenFitRate;

		private GraphicsContext _graphics;
		private List<GraphicsContext> _graphicList;
		private static rGraphics sInstance;

	}//! rGraphics

}
