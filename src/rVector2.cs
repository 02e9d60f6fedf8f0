namespace Alvanix.rLib
{
	/// <summary>
	/// Two floats in x,y order; X and Y are the same storage as x and y.
	/// </summary>
	public struct rVector2
	{
		public float x;
		public float y;

		public static readonly rVector2 Zero = new rVector2( 0, 0 );
		public static readonly rVector2 One = new rVector2( 1, 1 );

		public rVector2( float x, float y )
		{
			this.x = x;
			this.y = y;
		}

		public float X { get { return x; } set { x = value; } }
		public float Y { get { return y; } set { y = value; } }

		public static rVector2 operator +( rVector2 a, rVector2 b )
		{
			return new rVector2( a.x + b.x, a.y + b.y );
		}

		public static rVector2 operator *( rVector2 v, float s )
		{
			return new rVector2( v.x * s, v.y * s );
		}
	}
}
