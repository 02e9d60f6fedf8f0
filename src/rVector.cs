/*
 * Small value types holding two or three short or int components; only rVector2i adds properties,
 * value equality, hashing and a text form.
 */
using Sce.PlayStation.Core;

namespace Alvanix.rLib
{
	public struct rVector2s
	{
		public short x;
		public short y;

		public rVector2s( short x, short y )
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct rVector3s
	{
		public short x;
		public short y;
		public short z;

		public rVector3s( short x, short y, short z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}
	public struct rVector2i
	{
		public int x;
		public int y;

		public static rVector2i Zero = new rVector2i( 0, 0 );
		public static rVector2i One = new rVector2i( 1, 1 );
		public rVector2i( int x, int y )
		{
			this.x = x;
			this.y = y;
		}

		public int X
		{
			get
			{
				return x;
			}

			set
			{
				x = value;
			}
		}

		public int Y
		{
			get
			{
				return y;
			}
			set
			{
				y = value;
			}
		}

		/// <summary>
		/// Compares both components exactly; the object overload returns false for anything that is
		/// not an rVector2i, including null.
		/// </summary>
		public bool Equals( rVector2i v )
		{
			return X == v.X && Y == v.Y;
		}

		public override bool Equals( object o )
		{
			return o is rVector2i && Equals( ( rVector2i )o );
		}

		/// <summary>
		/// Combines the components with XOR, so equal vectors always hash alike, consistent with
		/// Equals and ==.
		/// </summary>
		public override int GetHashCode()
		{
			int h = X;
			return h.GetHashCode() ^ Y.GetHashCode();
		}


		public override string ToString()
		{
			return string.Format( "({0},{1})", x, y );
		}

		public static bool operator ==( rVector2i v1, rVector2i v2 )
		{
			return v1.X == v2.X && v1.Y == v2.Y;
		}

		public static bool operator !=( rVector2i v1, rVector2i v2 )
		{
			return v1.X != v2.X || v1.Y != v2.Y;
		}
	}
	public struct rVector3i
	{
		public int x;
		public int y;
		public int z;

		public rVector3i( int x, int y, int z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}
}
