using System;
using Sce.PlayStation.Core.Graphics;

namespace Alvanix.rLib
{
	public interface rIVertices
	{
		/// <summary>
		/// num is the element count that Count is expected to report.
		/// </summary>
		void Create(Int32 num);
		void Dispose();

		/// <summary>
		/// 頂点配列
		/// </summary>
		System.Array[] Vertices { get; }

		/// <summary>
		/// 頂点フォーマット
		/// </summary>
		VertexFormat[] Attributes { get; }

		/// <summary>
		/// 頂点フォーマット
		/// </summary>
		String[] AttributeNames { get; }

		/// <summary>
		/// 要素数
		/// </summary>
		Int32 Count { get; }
	}
}
