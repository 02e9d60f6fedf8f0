/*
 * Defines the bind kinds, plus a struct that pairs a resource data item with its bind number for
 * each list item.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Alvanix.rLib
{
	/// <summary>
	/// バインドの種類
	/// </summary>
	public enum rBindType
	{
		Through,
		Cat,
		Zip,
		Max,
	}

	/// <summary>
	/// リストに入れるアイテムごとにセットするデータ
	/// </summary>
	public struct ResDataAndBindNo
	{
		public rResourceData data;
		public int bindNo;
	}

}
