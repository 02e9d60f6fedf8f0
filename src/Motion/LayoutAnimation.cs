using System;
using System.Collections.Generic;

namespace Alvanix.rLib.Motion
{
	/// <summary>
	/// Moves one renderer along timed keys: before the first key it stands at the first, after the
	/// last at the last, and between two keys it is interpolated linearly.
	/// </summary>
	public class LayoutAnimation : IDisposable
	{
		public struct Key
		{
			public long TimeMillis;
			public rVector2 Position;

			public Key( long timeMillis, float x, float y )
			{
				TimeMillis = timeMillis;
				Position = new rVector2( x, y );
			}
		}

		private rRenderStage _renderer;
		private List<Key> _keys;

		/// <summary>
		/// keys must be in time order.
		/// </summary>
		public LayoutAnimation( rRenderStage renderer, params Key[] keys )
		{
			_renderer = renderer;
			_keys = new List<Key>( keys );
		}

		public long EndTimeMillis
		{
			get { return _keys.Count == 0 ? 0 : _keys[_keys.Count - 1].TimeMillis; }
		}

		private rVector2 GetPosition( long animTimeMillis )
		{
			if( _keys.Count == 0 ) return rVector2.Zero;
			int i = _keys.FindIndex( k => animTimeMillis < k.TimeMillis );
			if( i < 0 ) return _keys[_keys.Count - 1].Position;
			if( i == 0 ) return _keys[0].Position;
			Key a = _keys[i - 1], b = _keys[i];
			float t = (float)( animTimeMillis - a.TimeMillis ) / ( b.TimeMillis - a.TimeMillis );
			return a.Position + new rVector2( b.Position.x - a.Position.x, b.Position.y - a.Position.y ) * t;
		}

		public void Render( long animTimeMillis, int offsetX, int offsetY )
		{
			rVector2 pos = GetPosition( animTimeMillis );
			_renderer.Matrix.M41 = pos.x + offsetX;
			_renderer.Matrix.M42 = pos.y + offsetY;
			_renderer.Render();
		}

		public void Dispose()
		{
			_renderer.Dispose();
		}
	}
}
