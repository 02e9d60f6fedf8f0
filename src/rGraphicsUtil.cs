/*
 * Helpers that build a model matrix from a position, a width and height scale and an optional
 * rotation, bind an optional texture to unit 0, then upload the full transform and a colour to a
 * shader and make it current. Every overload ends in the private SetShader, which puts the
 * camera's Matrix and rGraphics.I.Matrix in front of the model matrix. rGraphics.I.Camera must
 * therefore be set, and Initialize must have run, before any of them is called.
 */
using Sce.PlayStation.Core.Graphics;

namespace Alvanix.rLib
{
    public static class rGraphicsUtil
    {
        //====================================================================
        //	便利系
        //====================================================================

        //! シェーダーの便利設定
        public static void SetShader( rShader shader, float x, float y, float w, float h, rVector4 color )
        {
            rMatrix4 m = rMatrix4.Translation( x,y,0.0f );
            // The offset sits in the last row, as rCamera.Translate lays it out, so scaling the
            // diagonal scales the quad's own coordinates without moving its centre. With
            // vertex1x1, w 64 and h 32 at (100, 50) give a 64 by 32 quad around (100, 50).
            m.M11 *= w;
            m.M22 *= h;
            SetShader( shader, ref m, color );
        }
        //! シェーダーの便利設定(回転付き推奨)
        public static void SetShader( rShader shader, float x, float y, float w, float h, rVector3 rot, rVector4 color )
        {
            rMatrix4 m = rMatrix4.Translation( x,y,0.0f );
            m.M11 *= w;
            m.M22 *= h;
            // The rotation is multiplied after scale and translation; changing this order changes
            // the result.
            m *= rMatrix4.RotationXyz( rot );
            SetShader( shader, ref m, color );
        }
        //! シェーダーの便利設定(テクスチャ版)
        public static void SetShader( rShader shader, float x, float y, float w, float h, rVector4 color, rTexture tex  )
        {
            rMatrix4 m = rMatrix4.Translation( x,y,0.0f );
            m.M11 *= w;
            m.M22 *= h;
            if( tex != null )
            {
                // A null tex leaves whatever texture is already on unit 0.
                tex.SetTexture(0);
            }
            SetShader( shader, ref m, color );
        }

        //! シェーダーの便利設定
        public static void SetShader( rShader shader, float x, float y, float w, float h, rVector3 rot,  rVector4 color, rTexture tex )
        {
            rMatrix4 m = rMatrix4.Translation( x,y,0.0f );
            m.M11 *= w;
            m.M22 *= h;
            if( tex != null )
            {
                tex.SetTexture(0);
            }
            m *= rMatrix4.RotationXyz( rot );
            SetShader( shader, ref m, color );
        }

        private static void SetShader( rShader shader, ref rMatrix4 mat, rVector4 color )
        {
            // Uniform 0 gets camera times world times model and uniform 1 gets the colour, which
            // matches the binding order of SimpleColorShader.
            mat = rGraphics.I.Camera.Matrix * rGraphics.I.Matrix * mat;
            shader.SetParameter( 0, ref mat );
            shader.SetParameter( 1, ref color );
            // Set runs last, after both uniforms have been written.
            shader.Set();
        }

    }
}
