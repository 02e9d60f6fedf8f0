/*
 * Describes a vertex layout by its size and by arrays of offsets, formats and attribute names.
 */
using Sce.PlayStation.Core.Graphics;

namespace Alvanix.rLib
{
	/// <summary>
	/// 頂点属性データ
	/// </summary>
	public interface rIVertex
	{
		int Size { get; }
		int[] Offsets { get; }
		VertexFormat[] Attributes { get; }
		string[] AttributeNames { get; } 
	}
}
