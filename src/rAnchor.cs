/*
 * Names nine anchor points of a rectangle as bit flags and moves a position given at one anchor to
 * another anchor of the same size.
 */
namespace Alvanix.rLib
{
	public class rAnchor
	{
		public enum At
		{
			/// <summary>
			/// Low bits hold the horizontal place (0x1 left, 0x2 center, 0x4 right) and bits from
			/// 0x10 the vertical one (0x10 upper, 0x20 middle, 0x40 lower); each isX test checks
			/// one bit.
			/// </summary>
			UpperLeft	= 0x1 | 0x10,
			UpperCenter	= 0x2 | 0x10,
			UpperRight	= 0x4 | 0x10,
			MiddleLeft	= 0x1 | 0x20,
			MiddleCenter= 0x2 | 0x20,
			MiddleRight	= 0x4 | 0x20,
			LowerLeft	= 0x1 | 0x40,
			LowerCenter	= 0x2 | 0x40,
			LowerRight	= 0x4 | 0x40,
		}

		public static bool isLeft(At a)
		{
			return (((int)a & 0x1) != 0 );
		}
		public static bool isCenter(At a)
		{
			return (((int)a & 0x2) != 0 );
		}
		public static bool isRight(At a)
		{
			return (((int)a & 0x4) != 0 );
		}
		
		public static bool isUpper(At a)
		{
			return (((int)a & 0x10) != 0 );
		}
		public static bool isMiddle(At a)
		{
			return (((int)a & 0x20) != 0 );
		}
		public static bool isLower(At a)
		{
			return (((int)a & 0x40) != 0 );
		}
		
		public static	rRect		AnchorPos(rRect rect,At fromA,At toA)
		{
			// Subtracting the groups counts steps: three steps, as UpperLeft to LowerRight giving
			// 0x30 and 0x3, move a whole height or width, one step moves half, and negative steps
			// move back, so LowerRight to UpperLeft subtracts both. Equal groups leave that axis
			// alone.
			int		flag_v		= ((int)toA&0x70) - ((int)fromA&0x70);
			int		flag_h		= ((int)toA&0x7) - ((int)fromA&0x7);
			
			if( flag_v == 0x30)
			{	rect.y	+= rect.height;				}
			else if( flag_v == 0x20 || flag_v == 0x10)
			{	rect.y	+= rect.height/2;			}
			else if( flag_v == (-0x30) )
			{	rect.y	+= (-(rect.height));		}
			else if( flag_v == (-0x20) || flag_v == (-0x10) )
			{	rect.y	+= (-(rect.height/2));		}
			
			if( flag_h == 0x3)
			{	rect.x	+= rect.width;				}
			else if( flag_h == 0x2 || flag_h == 0x1)
			{	rect.x	+= rect.width/2;			}
			else if( flag_h == (-0x3) )
			{	rect.x	+= (-(rect.width));			}
			else if( flag_h == (-0x2) || flag_h == (-0x1) )
			{	rect.x	+= (-(rect.width/2));		}
			
			return	rect;
		}

		public	static	rVector2	AnchorPos(rVector2 pos ,float width , float height, At fromA,At toA)
		{
			int		flag_v		= ((int)toA&0x70) - ((int)fromA&0x70);
			int		flag_h		= ((int)toA&0x7) - ((int)fromA&0x7);
			
			if( flag_v == 0x30)
			{	pos.y	+= height;				}
			else if( flag_v == 0x20 || flag_v == 0x10)
			{	pos.y	+= height/2;			}
			else if( flag_v == (-0x30) )
			{	pos.y	+= (-(height));			}
			else if( flag_v == (-0x20) || flag_v == (-0x10) )
			{	pos.y	+= (-(height/2));		}
			
			if( flag_h == 0x3)
			{	pos.x	+= width;				}
			else if( flag_h == 0x2 || flag_h == 0x1)
			{	pos.x	+= width/2;			}
			else if( flag_h == (-0x3) )
			{	pos.x	+= (-(width));			}
			else if( flag_h == (-0x2) || flag_h == (-0x1) )
			{	pos.x	+= (-(width/2));		}
			
			return	pos;
		}
	}
}
