/*
 * Float rectangle with position and size, lowercase properties aliasing the fields, point tests
 * and a translate operator.
 */
using System;

namespace Alvanix.rLib
{
	// 座標系は左上が(0, 0)
	public struct rRect
	{
		public static readonly rRect Zero = new rRect(0,0,0,0);
		
		public float X;
		public float Y;
		public float Width;
		public float Height;
		
		public		float	x				{get {	return X;			}set {X = value;			}}
		public		float	y				{get {	return Y;			}set	{Y = value;				}}
		public		float	width			{get {	return Width;		}set {Width = value;			}}
		public		float	height			{get {	return Height;		}set {Height = value;		}}
		
		public rRect(float x, float y, float width, float height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}
		
		/// <summary>
		/// Maps Z to Width and W to Height, the inverse of ToVector4.
		/// </summary>
		public rRect(rVector4 v)
		{
			X = v.X;
			Y = v.Y;
			Width = v.Z;
			Height = v.W;
		}
		
		public rVector4 ToVector4()
		{
			return new rVector4(X, Y, Width, Height);
		}
		
		public bool IsInside(rVector2 pos)
		{
			// Both edges count as inside, so a 10-wide rect at X 0 contains 0 and 10; rRecti
			// counts the far edge as outside.
			return X <= pos.X && pos.X <= X + Width && Y <= pos.Y && pos.Y <= Y + Height;
		}
		
		public bool Contains(rVector2 pos)
		{
			return IsInside(pos);
		}
		
		public static rRect	operator + (rRect r, rVector2 p)
		{
			// Moves the copy by p and keeps its size.
			var	dest	= r;
			dest.x	+=	p.x;
			dest.y	+=	p.y;
			return	dest;
		}
		
		public override string ToString()
		{
			return	String.Format("({0}, {1}, {2}, {3})",x,y,width,height);
		}

	}
}
