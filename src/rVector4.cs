using Sce.PlayStation.Core;

namespace Alvanix.rLib
{
	/// <summary>
	/// Four floats in x,y,z,w order; as a colour R,G,B,A are X,Y,Z,W.
	/// </summary>
	public struct rVector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public rVector4( float x, float y, float z, float w )
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public float X { get { return x; } set { x = value; } }
		public float Y { get { return y; } set { y = value; } }
		public float Z { get { return z; } set { z = value; } }
		public float W { get { return w; } set { w = value; } }
		public float R { get { return x; } set { x = value; } }
		public float G { get { return y; } set { y = value; } }
		public float B { get { return z; } set { z = value; } }
		public float A { get { return w; } set { w = value; } }

		public static rVector4 operator +( rVector4 v, float s )
		{
			return new rVector4( v.x + s, v.y + s, v.z + s, v.w + s );
		}

		public static explicit operator Vector4( rVector4 v )
		{
			return new Vector4( v.x, v.y, v.z, v.w );
		}
	}

	public static class rColors
	{
		/// <summary>
		/// A field, not readonly, so it can be passed by ref to the shader setters.
		/// </summary>
		public static rVector4 White = new rVector4( 1, 1, 1, 1 );
	}
}
