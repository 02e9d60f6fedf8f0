/*
 * Uploads an array of vertex structures into a GPU VertexBuffer, optionally with indices, and
 * draws it through rGraphics.
 */
using System;
using Sce.PlayStation.Core.Graphics;
namespace Alvanix.rLib
{
	[Obsolete( "rVerticesBufferを使用してください" )]
	public class rVertexBuffer<V> : IDisposable where V : rIVertex
	{
		VertexBuffer _buffer;

		public rVertexBuffer()
		{
			 
		}
		public void Dispose()
		{
			_buffer.Dispose();
		}
		
		public void Bind( V[] v )
		{
			if( null != _buffer ) _buffer.Dispose();
			// Vertex count, attribute formats, stream offsets and stride all come from the first
			// element, so the array must be non-empty and uniform; one SetVertices call is made
			// per stream offset.
			_buffer = new VertexBuffer( v.Length, v[0].Attributes );

			for( int i = 0; i < v[0].Offsets.Length; i++ )
			{
				_buffer.SetVertices( i, v, v[0].Offsets[i], v[0].Size );
			}
		}
		public void Bind( V[] v, ushort[] indexes )
		{
			if( null == indexes )
			{
				Bind( v );
				return;
			}

			// Recreates the GPU buffer on every Bind, disposing the previous one.
			if( null != _buffer ) _buffer.Dispose();
			_buffer = new VertexBuffer( v.Length, indexes.Length, v[0].Attributes );

			for( int i = 0; i < v[0].Offsets.Length; i++ )
			{
				_buffer.SetVertices( i, v, v[0].Offsets[i], v[0].Size );
			}

			if( null != indexes )
			{
				_buffer.SetIndices( indexes );
			}
		}

		public void Draw( rDrawMode mode )
		{
			// Draws IndexCount elements, or VertexCount for a buffer built without indices.
			rGraphics.I.Graphics.SetVertexBuffer( 0, _buffer );
			rGraphics.I.Graphics.DrawArrays( (DrawMode)mode, 0, 0 < _buffer.IndexCount ? _buffer.IndexCount : _buffer.VertexCount );
		}
	}

}
