/*
 * A button-type control whose shown behavior is toggling the inherited enabled flag and clearing
 * push, hold and release in Awake. Its nested helper reads and writes a rVector3 through x and y,
 * swapping the two when the type is TransXY.
 */
using System;
using System.Xml.Serialization;

namespace Alvanix.rLib
{
	public class rScrollbar : rIButton
	{
		private class Vector3WithTransXY
		{
			rVector3	pos;
			public Type	type		{get; set;}
			
			public float x
			{
				get 
				{
					// An unknown type reads as 0 and ignores writes.
					if(type == Type.normal) return pos.x;
					else if(type == Type.TransXY) return pos.y;
					return 0;
				}
				set
				{
					if(type == Type.normal) pos.x = value;
					else if(type == Type.TransXY) pos.y = value;
				}
			}
			public float y
			{
				get 
				{
					if(type == Type.normal) return pos.y;
					else if(type == Type.TransXY) return pos.x;
					return 0;
				}
				set
				{
					if(type == Type.normal) pos.y = value;
					else if(type == Type.TransXY) pos.x = value;
				}
			}
			public enum Type
			{
				normal		= 0,
				TransXY		= 1,
			}
			public		Vector3WithTransXY(rVector3 p,Type type)
			{
				pos			= p;
				this.type	= type;
			}
			/// <summary>
			/// Returns the wrapped position, including any writes made through x and y.
			/// </summary>
			public	static	implicit operator rVector3(Vector3WithTransXY	v)
			{
				return	v.pos;
			}
		}
		
		public		override	void			SetEnable(					bool enable										) {		enabled = enable;				}
		public		override	bool			GetEnable(																) {		return enabled;					}
		
		private void	Awake ()
		{
			push		= hold	 = release = false;
		}
		
		private void	Start	()
		{
		}
		
		private void	OnDestroy()
		{

		}
		
		private void	LateUpdate	()
		{

		}
	}
}
