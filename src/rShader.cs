/*
 * Wraps a ShaderProgram. The constructors load it from an application path or from bytes and bind
 * attribute and uniform names to indices in array order. The SetParameter overloads upload vectors
 * or matrices to uniform indices, and Set makes the program current on rGraphics.I's context. The
 * transform overloads build a model matrix, put the camera's Matrix and rGraphics.I.Matrix in
 * front of it and upload the product, so rGraphics.I.Camera must be set. Dispose releases only
 * programs this class created.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Alvanix.rLib
{
    public class rShader : IDisposable
    {
        //====================================================================
        //	コンストラクタ
        //====================================================================
        /// @brief コンストラクタ
        public rShader( string file, string[] attributeName, string[] uniformName )
        {
            // The file path is taken relative to "/Application/".
            shader = new ShaderProgram( "/Application/"+ file );
            this.BindShaderParam( attributeName, uniformName );
        }
        
        /// @brief コンストラクタ
        public rShader( byte[] file, string[] attributeName, string[] uniformName )
        {
            shader = new ShaderProgram( file );
            this.BindShaderParam( attributeName, uniformName );
        }

        /// @brief コンストラクタ
        public rShader( ShaderProgram shader )
        {
            // No bindings are made for a program passed in directly; the caller is responsible for
            // them, and for disposing it.
            this.shader = shader;
            this._possession = false;
        }

        /// @brief このクラスを用済みにする
        public void Dispose()
        {
            if( _possession ) shader.Dispose();
        }

        //====================================================================
        //	パラメータの設定
        //====================================================================
        /// @brief シェーダにパラメータをセットする(Float専用※重い)
        public void SetParameter( int idx, float x, float y, float z, float w, float h  )
        {
            rMatrix4 m = rMatrix4.Translation( x, y, z );
            m.M11 *= w;
            m.M22 *= h;
            Matrix4 result;
            (rGraphics.I.Camera.Matrix * rGraphics.I.Matrix * m ).SetMatrix4( out result );
            shader.SetUniformValue( idx, ref result );
        }

        /// @brief シェーダにパラメータをセットする(Float専用※重い)
        public void SetParameter( int idx, float x, float y, float z, float w, float h, rVector3 rot )
        {
            rMatrix4 m = rMatrix4.Translation( x, y, z );
            m.M11 *= w;
            m.M22 *= h;
            // The rotation is multiplied on the right here.
            m *= rMatrix4.RotationXyz( rot );
            Matrix4 result;
            (rGraphics.I.Camera.Matrix * rGraphics.I.Matrix *  m ).SetMatrix4( out result );
            shader.SetUniformValue( idx, ref result );
        }

        /// @brief シェーダにパラメータをセットする(Float専用※重い)
        public void SetParameter( int idx, rVector3 trans, rVector3 rotate, rVector3 scale )
        {
            rMatrix4 m = rMatrix4.Translation ( trans );
            m.M11 *= scale.X;
            m.M22 *= scale.Y;
            // This overload also scales z.
            m.M33 *= scale.Z;
            // The rotation goes on the left here, the reverse of the overload above, so the two
            // overloads can give different matrices for the same rotation.
            m = rMatrix4.RotationXyz( rotate ) * m;

            Matrix4 result;
            (rGraphics.I.Camera.Matrix * rGraphics.I.Matrix *  m ).SetMatrix4( out result );
            shader.SetUniformValue( idx, ref result );
        }
        
        
        /// @brief シェーダにパラメータをセットする
        /// @参照 sceManual UniformValue
        public void SetParameter( int idx, ref rVector4 color )
        {
            // Converted to the platform Vector4 that SetUniformValue takes.
            Vector4 vec = (Vector4)color;
            shader.SetUniformValue( idx, ref vec );
        }
        /// @brief シェーダにパラメータをセットする
        /// @参照 sceManual UniformValue
        public void SetParameter( int idx, ref rMatrix4 mat )
        {
            Matrix4 result;
            mat.SetMatrix4( out result );
            shader.SetUniformValue( idx, ref result );

        }
        /// @brief シェーダにパラメータをセットする
        /// @参照 sceManual UniformValue
        public void SetParameter( int idx, rMatrix4 mat )
        {
            Matrix4 result;
            mat.SetMatrix4( out result );
            shader.SetUniformValue( idx, ref result );
        }
        
        /// @brief 基本のMatrixをセットする
        public void SetParameterWithDefaultTransform( int idx )
        {
            Matrix4 result;
            (rGraphics.I.Camera.Matrix * rGraphics.I.Matrix ).SetMatrix4( out result );
            shader.SetUniformValue( idx, ref result );
        }
        
        //====================================================================
        //	設定
        //====================================================================
        /// @brief シェーダセット
        public void Set()
        {
            rGraphics.I.Graphics.SetShaderProgram( shader );
        }

        /// @brief シェーダにAttributerをセットする
        public void SetShaderAttribute<V>( V v ) where V : rIVertices
        {
            // Attribute index i is bound to the vertex type's i-th name.
            for( int i=0; i < v.AttributeNames.Length; ++i )
            {
                shader.SetAttributeBinding( i, v.AttributeNames[i] );
            }
        }
        public void SetShaderAttribute<V>( V[] v ) where V : rIVertex
        {
            // Takes the names from the first element, so the array must not be empty.
            for( int i=0; i < v[0].AttributeNames.Length; ++i )
            {
                shader.SetAttributeBinding( i, v[0].AttributeNames[i] );
            }
        }

        //====================================================================
        //	
        //====================================================================

        /// @brief シェーダのクエリ
        public ShaderProgram shader { get; private set; }
        /// @brief シェーダの実態をこのクラスで生成したかどうか
        private bool _possession = true;

        private void BindShaderParam( string[] attributeName, string[] uniformName )
        {
            // A null array skips that kind of binding.
            if( attributeName != null )
            {
                for( int i = 0; i < attributeName.Length; ++i )
                {
                    shader.SetAttributeBinding( i, attributeName[i] );

                }
            }
            if( uniformName != null )
            {
                for( int i = 0; i < uniformName.Length; ++i )
                {
                    shader.SetUniformBinding( i, uniformName[i] );
                }
            }
        }
        
        private static Matrix4 sWork;

    }
}
