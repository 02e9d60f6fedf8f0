using Sce.PlayStation.Core;

namespace Alvanix.rLib
{
	/// <summary>
	/// Three floats in x,y,z order; X, Y and Z are the same storage as x, y and z.
	/// </summary>
	public struct rVector3
	{
		public float x;
		public float y;
		public float z;

		public rVector3( float x, float y, float z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public rVector3( rVector2 v, float z ) : this( v.x, v.y, z )
		{
		}

		public float X { get { return x; } set { x = value; } }
		public float Y { get { return y; } set { y = value; } }
		public float Z { get { return z; } set { z = value; } }

		public static rVector3 operator +( rVector3 a, rVector3 b )
		{
			return new rVector3( a.x + b.x, a.y + b.y, a.z + b.z );
		}

		public static explicit operator rVector3( Vector3 v )
		{
			return new rVector3( v.X, v.Y, v.Z );
		}
	}
}
