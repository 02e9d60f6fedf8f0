/*
 * Groups LayoutAnimation objects so they can be drawn and timed as one. Render passes the same
 * time and offset to each item in the order they were added. Dispose disposes every item.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Alvanix.rLib.Motion;

namespace Alvanix.rLib
{
	public class LayoutAnimationList : IDisposable
	{
		public void Dispose()
		{
			animList.ForEach(anim => { anim.Dispose(); });
		}
		
		public void Add(LayoutAnimation anim)
		{
			animList.Add(anim);
		}
		
		
		public void Render(long animTimeMillis, int offsetX = 0, int offsetY = 0)
		{
			foreach (LayoutAnimation anim in animList) {
				anim.Render(animTimeMillis, offsetX, offsetY);
			}
		}
		
		
		/// <summary>
		/// Keeps a running maximum that starts at 0, so an empty list returns 0 and negative end
		/// times never raise it.
		/// </summary>
		public long EndTimeMillis()
		{
			long time = 0;
			foreach (LayoutAnimation anim in animList) {
				if (time < anim.EndTimeMillis) {
					time = anim.EndTimeMillis;
				}
			}
			
			return time;
		}
		
		
		private List<LayoutAnimation> animList = new List<LayoutAnimation>();
	}

}
