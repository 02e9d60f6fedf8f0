/*
 * Keeps one GPU VertexBuffer for rIVertices data and reuses it across binds, reallocating only
 * when the data no longer fits or, with force, no longer matches exactly. _vCount and _idxCount
 * record how many vertices and indices are in use, which may be fewer than the buffer holds. The
 * Bind methods upload that many and Draw draws that many. A Bind or Create call must come before
 * Draw.
 */
using System;
using System.Linq;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
namespace Alvanix.rLib
{
	public class rVerticesBuffer<V> : rIVerticesBuffer, IDisposable where V : rIVertices, new()
	{
		VertexBuffer _buffer = null;

		public int VertexNum { get { return null != _buffer ? _buffer.VertexCount : 0; } }
		public int IndexNum { get { return null != _buffer ? _buffer.IndexCount : 0; } }

		/// <summary>
		/// Counts in use, separate from the buffer's capacity; SetVertexCount and SetIndexCount
		/// change them without touching the buffer.
		/// </summary>
		private int _vCount;
		private int _idxCount;

		public rVerticesBuffer()
		{
		}
		public void Dispose()
		{
			_buffer.Dispose();
		}
		public void Create( V v )
		{
			Create( v, false );
		}
		public void Create( V v, bool force )
		{
			// Returns early when the count is unchanged, so the buffer is neither checked nor
			// reallocated.
			if( _vCount == v.Count ) return;

			// Without force the buffer only grows: a capacity of 100 and a count of 60 keep the
			// buffer and set _vCount to 60. With force, any size change reallocates.
			if( null == _buffer || ( ( force && _buffer.VertexCount != v.Count ) || ( !force && _buffer.VertexCount < v.Count ) ) )
			{
				if( null != _buffer )
				{
					_buffer.Dispose();
				}
				_buffer = new VertexBuffer( v.Count, v.Attributes );
			}
			_vCount = v.Count;
		}
		public void Create( V v, int idxcount )
		{
			Create( v, idxcount, false );
		}
		public void Create( V v, int idxcount, bool force )
		{
			if( _vCount == v.Count && _idxCount == idxcount ) return;

			if( null == _buffer || ( ( force && ( _buffer.VertexCount != v.Count || _buffer.IndexCount != idxcount ) ) || ( !force && ( _buffer.VertexCount < v.Count || _buffer.IndexCount < idxcount ) ) ) )
			{
				if( null != _buffer )
				{
					_buffer.Dispose();
				}
				_buffer = new VertexBuffer( v.Count, idxcount, v.Attributes );
			}
			_vCount = v.Count;
			_idxCount = idxcount;
		}

		public void SetVertexCount( int vcount )
		{
			_vCount = vcount;
		}
		public void SetIndexCount( int idxcount )
		{
			_idxCount = idxcount;
		}
		/// <summary>
		/// 作ったVertexBufferに値を設定
		/// </summary>
		/// <param name="v"></param>
		public void Bind( V v )
		{
			Create( v );

			var arrays = v.Vertices;
			for( int i = 0; i < arrays.Length; i++ )
			{
				// Uploads the first _vCount elements of array i into stream i.
				_buffer.SetVertices( i, arrays[i], 0, 0, _vCount );
			}
		}

		public void Bind( V v, int to, int frm, int count )
		{
			Create( v );

			var arrays = v.Vertices;
			for( int i = 0; i < arrays.Length; i++ )
			{
				_buffer.SetVertices( i, arrays[i], to, frm, count );
			}
		}

		/// <summary>
		/// 作ったVertexBuffer、IndexBufferに値を設定
		/// </summary>
		/// <param name="v"></param>
		/// <param name="indices"></param>
		public void Bind( V v, ushort[] indices )
		{
			if( null == indices )
			{
				Bind( v );
				return;
			}

			Create( v, indices.Length );

			var arrays = v.Vertices;
			for( int i = 0; i < arrays.Length; i++ )
			{
				_buffer.SetVertices( i, arrays[i], 0, 0, _vCount );
			}

			_buffer.SetIndices( indices, 0, 0, _idxCount );
		}
		public void BindPos( V v )
		{
			Create( v );

			var arrays = v.Vertices;
			for( int i = 0; i < arrays.Length; i++ )
			{
				// Only the stream named a_Position is uploaded, in full, leaving the other streams
				// as they were.
				if( "a_Position" == v.AttributeNames[i] ) _buffer.SetVertices( i, arrays[i] );
			}
		}

		public void BindTexCoord( V v )
		{
			Create( v );

			var arrays = v.Vertices;
			for( int i = 0; i < arrays.Length; i++ )
			{
				if( "a_TexCoord" == v.AttributeNames[i] ) _buffer.SetVertices( i, arrays[i] );
			}
		}

		public void BindColor( V v )
		{
			Create( v );

			var arrays = v.Vertices;
			for( int i = 0; i < arrays.Length; i++ )
			{
				if( "a_Color" == v.AttributeNames[i] ) _buffer.SetVertices( i, arrays[i] );
			}
		}
		public void BindIndex( ushort[] indices )
		{
			if( null != _buffer && null != indices )
			{
				_buffer.SetIndices( indices );
			}
		}
		public void BindIndex( ushort[] indices, int to, int frm, int count )
		{
			if( null != _buffer && null != indices )
			{
				_buffer.SetIndices( indices, to, frm, count );
			}
		}
		/// <summary>
		/// 使用する前にBind関数で設定すること
		/// </summary>
		public void Draw( rDrawMode mode )
		{
			rGraphics.I.Graphics.SetVertexBuffer( 0, _buffer );
			
 // indexが設定されていて、0より大きかったらindex描画、違ったら普通に描画
			if( 0 < _buffer.IndexCount )
			{
				// Draws _idxCount indices when the buffer was created with indices, else _vCount
				// vertices; counts set through SetIndexCount or SetVertexCount apply here.
				Draw( mode, _idxCount );
			}
			else
			{
				Draw( mode, _vCount );
			}

		}
		public void Draw( rDrawMode mode, int cnt )
		{
			var graphics = rGraphics.I.Graphics;
			graphics.SetVertexBuffer( 0, _buffer );
			graphics.DrawArrays( (DrawMode)mode, 0, cnt );
		}
	}
}
