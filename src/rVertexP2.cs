/*
 * Describes a vertex made of a 2D float position: Size 8 is two 4-byte floats, and a single Float2
 * attribute at offset 0 is bound to the position name.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using VertexFormat = Sce.PlayStation.Core.Graphics.VertexFormat;


namespace Alvanix.rLib
{
	public struct rVertexP2 : rIVertex
	{
		public float X;
		public float Y;
		
		public int Size
		{
			get {
				return 8;
			}
		}
		public int[] Offsets
		{
			get {
				return new int[] { 0 };
			}
		}
		public VertexFormat[] Attributes
		{
			get {
				return new VertexFormat[] { VertexFormat.Float2 };
			}
		}
		
		private static string[] sAttributesName = { "a_Position" };

		public  string[] AttributeNames
		{
			get {
				return sAttributesName;
			}
		}
	}
}
