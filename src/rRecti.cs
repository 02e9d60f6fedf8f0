/*
 * Integer rectangle with position and size, edge properties and half-open point tests.
 */
using System;

namespace  Alvanix.rLib
{
	// 座標系は左上が(0, 0)
	public struct rRecti
	{
		public		int	X;
		public		int	Y;
		public		int	Width;
		public		int	Height;

		public		int	x		{get {	return	X;		}set {X = value;		}}
		public		int	y		{get {	return	Y;		}set {Y = value;		}}
		public		int	width	{get {	return	Width;	}set {Width = value;	}}
		public		int	height	{get {	return	Height;	}set {Height = value;	}}
		public		int	left	{get	{	return	x;							}						}
		/// <summary>
		/// right and bottom are the first column and row past the rect, matching the tests below.
		/// </summary>
		public		int	right	{get	{	return	x + width;					}						}
		public		int	top		{get	{	return	y;							}						}
		public		int	bottom	{get	{	return	y + height;					}						}

		public rRecti(int x, int y, int width, int height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}
		
		public bool Contains(rVector2i pos)
		{
			return IsInside(pos);
		}
		
		public bool IsInside(rVector2i pos)
		{
			// The far edges are excluded: a 10-wide rect at X 0 contains 0 through 9, so rects
			// placed edge to edge never share a point.
			return X <= pos.X && pos.X < X + Width && Y <= pos.Y && pos.Y < Y + Height;
		}
		
		public bool IsInside(int x, int y)
		{
			return X <= x && x < X + Width && Y <= y && y < Y + Height;
		}
		
		public override string ToString()
		{
			return	String.Format("({0}, {1}, {2}, {3})",x,y,width,height);
		}
	}
}
