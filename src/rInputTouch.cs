using System;
using System.Collections.Generic;
using Sce.PlayStation.Core.Input;

namespace Alvanix.rLib
{
	/// <summary>
	/// Polls one touch panel and keeps up to TouchMax touches a frame, in screen pixels from the
	/// top-left, following each finger by its id.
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
			Invalid = false;
			TouchCount = 0;
			foreach( TouchData d in data )
			{
				Invalid |= d.Skip;
				if( d.Status == TouchStatus.None || TouchMax <= TouchCount ) continue;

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
				else held[d.ID] = touch;

				_touches[TouchCount++] = touch;
			}
			_held = held;
		}
	}
}
