/*
 * Stores 2D vertex data as separate arrays, one per attribute. Vertices, Attributes and
 * AttributeNames line up index by index, and the subclass appends a colour array to all three.
 * Create must run before Vertices is used. Count reads Pos and gives 0 before Create or after
 * Dispose, which only drops the array references.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;


namespace Alvanix.rLib
{
	public class rVerticesP2 : rIVertices
	{
		public virtual void Create(int num)
		{
			Pos = new rVector2[num];
		}
		
		public virtual void Dispose()
		{
			Pos = null;
		}
		
		public rVector2[] Pos
		{
			get;
			set;
		}
		
		public virtual Array[] Vertices
		{
			get {
				return new Array[] { Pos };
			}
		}
		
		public virtual VertexFormat[] Attributes
		{
			get {
				return new VertexFormat[] { VertexFormat.Float2 };
			}
		}
		
		public int Count
		{
			get {
				if (Pos != null) {
					return Pos.Length;
				}
				return 0;
			}
		}
		
		private static string[] sAttributesName = { "a_Position" };
		
		public virtual string[] AttributeNames
		{
			get {
				return sAttributesName;
			}
		}
	}
	
	
	public class rVerticesP2C : rVerticesP2
	{
		public override void Create(int num)
		{
			base.Create(num);
			Color = new rVector4[num];
		}
		
		public override void Dispose()
		{
			base.Dispose();
			Color = null;
		}
		
		public rVector4[] Color
		{
			get;
			set;
		}
		
		public override Array[] Vertices
		{
			get {
				return new Array[] { Pos, Color };
			}
		}
		
		public override VertexFormat[] Attributes
		{
			get {
				return new VertexFormat[] { VertexFormat.Float2, VertexFormat.Float4 };
			}
		}
		
		private static string[] sAttributesName = { "a_Position", "a_Color" };

		public override string[] AttributeNames
		{
			get {
				return sAttributesName;
			}
		}
	}
}
