/*
 * Holds a 4x4 float matrix and builds the usual projection, translation, scale and rotation
 * matrices. Products combine them, and the right-hand factor acts on a point first.
 * TransformVector and TransformPoint apply the result to a vector, a point or the two corners of a
 * rect. TransformPoint adds the translation column and divides by w unless w is 0 or 1. SetMatrix4
 * copies all sixteen fields into the SDK's Matrix4, whose fields carry the same names.
 */
using System;
using Sce.PlayStation.Core;

namespace Alvanix.rLib
{
	/// <summary>
	/// 4x4 matrix for column vectors. Mcr is column c, row r, so the translation sits in M41, M42 and
	/// M43, and A*B applies B first.
	/// </summary>
	public struct rMatrix4
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;

		public static readonly rMatrix4 Identity = new rMatrix4( 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 );

		public rMatrix4( float m11, float m12, float m13, float m14,
		                 float m21, float m22, float m23, float m24,
		                 float m31, float m32, float m33, float m34,
		                 float m41, float m42, float m43, float m44 )
		{
			M11 = m11; M12 = m12; M13 = m13; M14 = m14;
			M21 = m21; M22 = m22; M23 = m23; M24 = m24;
			M31 = m31; M32 = m32; M33 = m33; M34 = m34;
			M41 = m41; M42 = m42; M43 = m43; M44 = m44;
		}

		/// <summary>
		/// The translation column.
		/// </summary>
		public rVector3 AxisW { get { return new rVector3( M41, M42, M43 ); } }

		/// <summary>
		/// OpenGL glOrtho.
		/// </summary>
		public static rMatrix4 Ortho( float left, float right, float bottom, float top, float near, float far )
		{
			// Maps left..right and bottom..top onto -1..1. Example: Ortho(0, 960, 544, 0, -1, 1)
			// gives x a scale of 2/960 and an offset of -1, which sends 0 to -1 and 960 to 1. It
			// gives y a scale of 2/(0-544) and an offset of 1, which sends 0 to 1 and 544 to -1.
			return new rMatrix4( 2 / ( right - left ), 0, 0, 0,
			                     0, 2 / ( top - bottom ), 0, 0,
			                     0, 0, -2 / ( far - near ), 0,
			                     -( right + left ) / ( right - left ), -( top + bottom ) / ( top - bottom ), -( far + near ) / ( far - near ), 1 );
		}

		/// <summary>
		/// OpenGL gluPerspective, with fovy in radians.
		/// </summary>
		public static rMatrix4 Perspective( float fovy, float aspect, float near, float far )
		{
			// f is the cotangent of half the field of view, so fovy π/2 gives f = 1. M34 = -1 puts
			// -z into w, and TransformPoint then divides by that w.
			float f = 1 / (float)Math.Tan( fovy / 2 );
			return new rMatrix4( f / aspect, 0, 0, 0,
			                     0, f, 0, 0,
			                     0, 0, ( far + near ) / ( near - far ), -1,
			                     0, 0, 2 * far * near / ( near - far ), 0 );
		}

		public static rMatrix4 Translation( float x, float y, float z )
		{
			return new rMatrix4( 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, x, y, z, 1 );
		}

		public static rMatrix4 Translation( rVector3 v )
		{
			return Translation( v.x, v.y, v.z );
		}

		public static rMatrix4 Scale( rVector3 v )
		{
			return new rMatrix4( v.x, 0, 0, 0, 0, v.y, 0, 0, 0, 0, v.z, 0, 0, 0, 0, 1 );
		}

		/// <summary>
		/// Rotates about X, then Y, then Z (radians).
		/// </summary>
		public static rMatrix4 RotationXyz( rVector3 r )
		{
			float cx = (float)Math.Cos( r.x ), sx = (float)Math.Sin( r.x );
			float cy = (float)Math.Cos( r.y ), sy = (float)Math.Sin( r.y );
			float cz = (float)Math.Cos( r.z ), sz = (float)Math.Sin( r.z );
			var x = new rMatrix4( 1, 0, 0, 0, 0, cx, sx, 0, 0, -sx, cx, 0, 0, 0, 0, 1 );
			var y = new rMatrix4( cy, 0, -sy, 0, 0, 1, 0, 0, sy, 0, cy, 0, 0, 0, 0, 1 );
			var z = new rMatrix4( cz, sz, 0, 0, -sz, cz, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 );
			// The right-hand factor acts first, so x turns the point first, then y, then z.
			return z * y * x;
		}

		public static rMatrix4 operator *( rMatrix4 a, rMatrix4 b )
		{
			// Each result entry Mcr sums a.Mkr * b.Mck over k = 1..4, that is row r of a times
			// column c of b.
			return new rMatrix4(
				a.M11 * b.M11 + a.M21 * b.M12 + a.M31 * b.M13 + a.M41 * b.M14,
				a.M12 * b.M11 + a.M22 * b.M12 + a.M32 * b.M13 + a.M42 * b.M14,
				a.M13 * b.M11 + a.M23 * b.M12 + a.M33 * b.M13 + a.M43 * b.M14,
				a.M14 * b.M11 + a.M24 * b.M12 + a.M34 * b.M13 + a.M44 * b.M14,
				a.M11 * b.M21 + a.M21 * b.M22 + a.M31 * b.M23 + a.M41 * b.M24,
				a.M12 * b.M21 + a.M22 * b.M22 + a.M32 * b.M23 + a.M42 * b.M24,
				a.M13 * b.M21 + a.M23 * b.M22 + a.M33 * b.M23 + a.M43 * b.M24,
				a.M14 * b.M21 + a.M24 * b.M22 + a.M34 * b.M23 + a.M44 * b.M24,
				a.M11 * b.M31 + a.M21 * b.M32 + a.M31 * b.M33 + a.M41 * b.M34,
				a.M12 * b.M31 + a.M22 * b.M32 + a.M32 * b.M33 + a.M42 * b.M34,
				a.M13 * b.M31 + a.M23 * b.M32 + a.M33 * b.M33 + a.M43 * b.M34,
				a.M14 * b.M31 + a.M24 * b.M32 + a.M34 * b.M33 + a.M44 * b.M34,
				a.M11 * b.M41 + a.M21 * b.M42 + a.M31 * b.M43 + a.M41 * b.M44,
				a.M12 * b.M41 + a.M22 * b.M42 + a.M32 * b.M43 + a.M42 * b.M44,
				a.M13 * b.M41 + a.M23 * b.M42 + a.M33 * b.M43 + a.M43 * b.M44,
				a.M14 * b.M41 + a.M24 * b.M42 + a.M34 * b.M43 + a.M44 * b.M44 );
		}

		/// <summary>
		/// Applies the 3x3 part only, leaving the translation out.
		/// </summary>
		public rVector3 TransformVector( rVector3 v )
		{
			return new rVector3( M11 * v.x + M21 * v.y + M31 * v.z,
			                     M12 * v.x + M22 * v.y + M32 * v.z,
			                     M13 * v.x + M23 * v.y + M33 * v.z );
		}

		/// <summary>
		/// Maps a point with w = 1, dividing by the resulting w.
		/// </summary>
		public rVector3 TransformPoint( rVector3 v )
		{
			// w is the fourth row of the matrix times (x, y, z, 1).
			float w = M14 * v.x + M24 * v.y + M34 * v.z + M44;
			rVector3 p = TransformVector( v ) + AxisW;
			// A w of 1 needs no division, and a w of 0 gives the undivided point instead of
			// infinities.
			return w == 0 || w == 1 ? p : new rVector3( p.x / w, p.y / w, p.z / w );
		}

		/// <summary>
		/// Maps both corners and returns the rect between them with a non-negative size.
		/// </summary>
		public rRect TransformPoint( rRect rect )
		{
			rRect result;
			TransformPoint( ref rect, out result );
			return result;
		}

		public void TransformPoint( ref rRect rect, out rRect result )
		{
			// Only the corners (x, y) and (x + width, y + height) are mapped, at z = 0. Example:
			// rect (0, 0, 960, 544) through the Ortho example gives a = (-1, 1) and b = (1, -1),
			// and Min and Abs turn that into (-1, -1, 2, 2).
			rVector3 a = TransformPoint( new rVector3( rect.x, rect.y, 0 ) );
			rVector3 b = TransformPoint( new rVector3( rect.x + rect.width, rect.y + rect.height, 0 ) );
			result = new rRect( Math.Min( a.x, b.x ), Math.Min( a.y, b.y ), Math.Abs( b.x - a.x ), Math.Abs( b.y - a.y ) );
		}

		public void SetMatrix4( out Matrix4 m )
		{
			m = new Matrix4 {
				M11 = M11, M12 = M12, M13 = M13, M14 = M14, M21 = M21, M22 = M22, M23 = M23, M24 = M24,
				M31 = M31, M32 = M32, M33 = M33, M34 = M34, M41 = M41, M42 = M42, M43 = M43, M44 = M44 };
		}
	}
}
