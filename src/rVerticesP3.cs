/*
 * Builds 3D vertex layouts as separate arrays, one per attribute: position alone, position with
 * colour, position with texture coordinates, and position, texture and colour. Each override of
 * Create or Dispose calls the base version first and then handles its own array, so all arrays are
 * created with the same length. Vertices, Attributes and AttributeNames list their entries in the
 * same order: position, then texture, then colour. Each class keeps its own private static name
 * array. Count reads only Pos, so it gives 0 before Create or after Dispose.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;


namespace Alvanix.rLib
{
	public class rVerticesP3 : rIVertices
	{
		public virtual void Create(int num)
		{
			Pos = new rVector3[num];
		}
		
		public virtual void Dispose()
		{
			Pos = null;
		}
		
		public rVector3[] Pos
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
				return new VertexFormat[] { VertexFormat.Float3 };
			}
		}
		
		private static string[] sAttributesName = { "a_Position" };
		public virtual string[] AttributeNames
		{
			get {
				return sAttributesName;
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
	}
	
	
	public class rVerticesP3C : rVerticesP3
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
				return new VertexFormat[] { VertexFormat.Float3, VertexFormat.Float4 };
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
	
	
	public class rVerticesP3T : rVerticesP3
	{
		public override void Create(int num)
		{
			base.Create(num);
			Tex = new rVector2[num];
		}
		
		public override void Dispose()
		{
			base.Dispose();
			Tex = null;
		}
		
		public rVector2[] Tex
		{
			get;
			set;
		}
		
		public override Array[] Vertices
		{
			get {
				return new Array[] { Pos, Tex };
			}
		}
		
		
		public override VertexFormat[] Attributes
		{
			get {
				return new VertexFormat[] { VertexFormat.Float3, VertexFormat.Float2 };
			}
		}

		private static string[] sAttributesName = { "a_Position", "a_TexCoord" };
		public override string[] AttributeNames
		{
			get {
				return sAttributesName;
			}
		}
	}
	
	
	public class rVerticesP3TC : rVerticesP3T
	{
		public override void Create(int num)
		{
			// Base Create allocates Pos and Tex first, so all three arrays share num.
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
		
		/// <summary>
		/// Order must match Attributes and AttributeNames: Float3 position, Float2 texture, Float4
		/// colour.
		/// </summary>
		public override Array[] Vertices
		{
			get {
				return new Array[] { Pos, Tex, Color };
			}
		}
		
		public override VertexFormat[] Attributes
		{
			get {
				return new VertexFormat[] { VertexFormat.Float3, VertexFormat.Float2, VertexFormat.Float4 };
			}
		}
		
		private static string[] sAttributesName = { "a_Position", "a_TexCoord", "a_Color" };
		public override string[] AttributeNames
		{
			get {
				return sAttributesName;
			}
		}
	}
}
