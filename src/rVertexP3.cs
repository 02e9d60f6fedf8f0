/*
 * Describes a vertex made of a 3D float position: Size 12 is three 4-byte floats, and a single
 * Float3 attribute at offset 0 is bound to the position name.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using VertexFormat = Sce.PlayStation.Core.Graphics.VertexFormat;


namespace Alvanix.rLib
{
	public struct rVertexP3 : rIVertex
	{
		public float X;
		public float Y;
		public float Z;
		
		public int Size
		{
			get {
				return 12;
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
				return new VertexFormat[] { VertexFormat.Float3 };
			}
		}
		
		private static string[] sAttributesName = { "a_Position" };

		public string[] AttributeNames
		{
			get {
				return sAttributesName;
			}
		}
	}
}
