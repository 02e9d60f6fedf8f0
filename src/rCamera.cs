/*
 * Holds a camera's projection, view and viewport matrices and keeps two products of them current:
 * Matrix, which is projection times view, and AllMatrix, which is viewport times Matrix. Each
 * setter rebuilds the products it affects, so Matrix and AllMatrix can be read at any time without
 * a separate update call. SetOrthographic resets the view to identity, so translations made before
 * it are lost, while SetPerspective keeps the current view. Near and Far, and OrthoRect for
 * orthographic cameras, record the parameters last passed in.
 */
using System;
using System.Linq;

namespace Alvanix.rLib
{
    public class rCamera
    {
        //=============================================================================
        //	コンストラクタ
        //=============================================================================
        /// @brief コンストラクタ
        public rCamera()
        {
            // All five start as identity, so AllMatrix is usable before any setting, and the
            // viewport changes nothing until SetViewPort is called.
            this._allMatrix = this._matrix = this._view = this._viewport = this._projection = rMatrix4.Identity;
        }

        //=============================================================================
        //	セッティング
        //=============================================================================
        /// @brief 正射影を設定する
        public void SetOrthographic( float left, float right, float bottom, float top, float near, float far )
        {
            this._projection = rMatrix4.Ortho( left, right, bottom, top, near ,far);
            // The view resets to identity here, so Matrix equals the projection alone and any
            // earlier Translate is discarded.
            this._view       = rMatrix4.Identity;
            this._matrix     = this._projection;
            this._allMatrix  = this._viewport * this._matrix;
            
            IsPerspective = false;

            // Min and Abs normalise the edges whatever their order: left 0, right 960, bottom 544,
            // top 0 gives a rect at (0, 0) of size 960 by 544.
            this.OrthoRect = new rRect( Math.Min(left,right), Math.Min(top,bottom), Math.Abs(right-left), Math.Abs(top-bottom) );
            this.Near = near;
            this.Far  = far;
        }

        /// @brief 透視変換を設定する
        public void SetPerspective( float fovy, float aspect, float near, float far )
        {
            this._projection = rMatrix4.Perspective( fovy, aspect, near, far );
            // The current view is kept, so translations applied before a perspective change still
            // hold.
            this._matrix = this._projection * this._view;
            this._allMatrix = this._viewport * this._matrix;
            
            IsPerspective = true;

            this.Near = near;
            this.Far  = far;
        }

        /// @brief カメラを平行移動する
        public void Translate( float x, float y, float z )
        {
            //手前で作ったものを最後に掛けるとカメラが移動する方。
            //移動したいものと反対方向に移動する。
            rMatrix4 m = new rMatrix4(  1,  0,  0,  0,
                                        0,  1,  0,  0,
                                        0,  0,  1,  0,
                                       -x, -y, -z,  1 );

            // Appending m to both view and Matrix keeps Matrix equal to projection times view,
            // since (P·V)·m = P·(V·m); updating only one of them would break that equality.
            this._view   *= m;
            this._matrix *= m;
            this._allMatrix = this._viewport * this._matrix;
        }

        ///@brief ビューポートを設定
        public void SetViewPort( rRect rect )
        {
            // The offset sits in the last row, as in Translate. Clip x in -1..1 maps to
            // rect.x..rect.x+width, and y is flipped so clip y 1 lands on rect.y. For a rect (0,
            // 0, 960, 544), clip (0, 0) maps to (480, 272).
            this._viewport = new rMatrix4(  rect.width/2,                0,             0, 0,
                                                          0,  -rect.height/2,             0, 0,
                                                          0,                0,             1, 0,
                                           rect.width/2+rect.x, rect.height/2+rect.y, 0, 1 );
            // Only AllMatrix depends on the viewport; Matrix is left unchanged.
            this._allMatrix = this._viewport * this._matrix;
        }

        //=============================================================================
        //	Property
        //=============================================================================

        ///@biref マトリックス
        public rMatrix4 Matrix  { get { return  this._matrix;    } }
        ///@biref 全行列マトリックス
        public rMatrix4 AllMatrix{ get { return  this._allMatrix;    } }
        ///@biref ビューマトリックス
        public rMatrix4 ViewMat        { get { return  this._view;       } }   
        ///@biref プロジェクションマトリックス
        public rMatrix4 ProjectionMat  { get { return  this._projection; } }
        ///@biref ビューポートマトリックス
        public rMatrix4 ViewPortMat    { get { return  this._viewport;   } }
        ///@biref 遠近法かどうか
        public bool IsPerspective { get; private set; }
        ///@biref ニア
        public float Near { get; protected set; }
        ///@biref ファー
        public float Far { get; protected set; }
        /// <summary>
        /// Set only by SetOrthographic; SetPerspective leaves the last value in place.
        /// </summary>
        public rRect OrthoRect { get; private set; }

        private rMatrix4 _matrix;
        private rMatrix4 _view;
        private rMatrix4 _projection;
        private rMatrix4 _viewport;
        private rMatrix4 _allMatrix;
    }
}
