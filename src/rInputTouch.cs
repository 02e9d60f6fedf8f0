using System;
using System.Collections.Generic;
using Sce.PlayStation.Core.Input;

namespace Alvanix.rLib
{
	/// <summary>
	/// Polls one touch panel and keeps up to TouchMax touches a frame, in screen pixels from the
	/// top-left, following each finger by its id. A finger keeps the slot where it began while it
	/// is down; a slot below TouchCount whose finger has gone holds no touch.
	/// </summary>
	public class rInputTouch
	{
		private int _deviceIndex;
		private float _screenWidth;
		private float _screenHeight;
		private rTouch[] _touches = new rTouch[0];
		private Dictionary<int, rTouch> _held = new Dictionary<int, rTouch>();

		public int TouchMax { get; private set; }
		public int TouchCount { get; private set; }
		/// <summary>
		/// True while the panel says this frame's data is to be skipped.
		/// </summary>
		public bool Invalid { get; private set; }

		public void Init( int deviceIndex, int touchMax, int screenWidth, int screenHeight )
		{
			_deviceIndex = deviceIndex;
			TouchMax = touchMax;
			_screenWidth = screenWidth;
			_screenHeight = screenHeight;
			_touches = new rTouch[touchMax];
			_held.Clear();
			TouchCount = 0;
		}

		public rTouch GetTouch( int no )
		{
			return no < TouchCount ? _touches[no] : null;
		}

		public void Update( float delta )
		{
			List<TouchData> data = Touch.GetData( _deviceIndex );
			var held = new Dictionary<int, rTouch>();
			var touches = new rTouch[TouchMax];
			var began = new List<rTouch>();
			Invalid = false;
			TouchCount = 0;
			foreach( TouchData d in data )
			{
				Invalid |= d.Skip;
				if( d.Status == TouchStatus.None ) continue;

				var pos = new rVector2( ( d.X + 0.5f ) * _screenWidth, ( d.Y + 0.5f ) * _screenHeight );
				rTouch prev;
				var touch = new rTouch();
				touch.id = d.ID;
				touch.position = pos;
				if( _held.TryGetValue( d.ID, out prev ) )
				{
					touch.deltaPosition = new rVector2( pos.x - prev.position.x, pos.y - prev.position.y );
					touch.deltaTime = delta;
					touch.originPos = prev.originPos;
					touch.tapCount = prev.tapCount;
					touch.phase = ( touch.deltaPosition.x != 0 || touch.deltaPosition.y != 0 ) ? rTouchPhase.Moved : rTouchPhase.Stationary;
				}
				else
				{
					touch.originPos = pos;
					touch.tapCount = 1;
					touch.phase = rTouchPhase.Began;
				}
				if( d.Status == TouchStatus.Up ) touch.phase = rTouchPhase.Ended;
				else if( d.Status == TouchStatus.Canceled ) touch.phase = rTouchPhase.Canceled;

				if( prev != null ) touches[Array.IndexOf( _touches, prev )] = touch;
				else began.Add( touch );
			}
			// New fingers take the free slots, lowest first; one with no slot left is dropped.
			foreach( rTouch touch in began )
			{
				int slot = Array.IndexOf( touches, null );
				if( slot < 0 ) break;
				touches[slot] = touch;
			}
			for( int no = 0; no < touches.Length; no++ )
			{
				rTouch touch = touches[no];
				if( touch == null ) continue;
				TouchCount = no + 1;
				if( touch.phase != rTouchPhase.Ended && touch.phase != rTouchPhase.Canceled ) held[touch.id] = touch;
			}
			_touches = touches;
			_held = held;
		}
	}
}
