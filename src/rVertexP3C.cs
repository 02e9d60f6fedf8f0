/*
 * Describes a vertex with a 3D position and a colour. Size 28 is 12 bytes of position plus 16 for
 * the Float4 colour, and the colour offset 12 starts right after the three position floats.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using VertexFormat = Sce.PlayStation.Core.Graphics.VertexFormat;


namespace Alvanix.rLib
{
	public struct rVertexP3C : rIVertex
	{
		public float   X;
		public float   Y;
		public float   Z;
		public rVector4 Color;
		
		public int Size
		{
			get {
				return 28;
			}
		}
		public int[] Offsets
		{
			get {
				int[] offsets = new int[2];
				offsets[0] = 0;
				offsets[1] = 12;
				return offsets;
			}
		}
		public VertexFormat[] Attributes
		{
			get {
				return new VertexFormat[] { VertexFormat.Float3, VertexFormat.Float4 };
			}
		}
		
		private static string[] sAttributesName = { "a_Position", "a_Color" };

		public string[] AttributeNames
		{
			get {
				return sAttributesName;
			}
		}
	}
}
