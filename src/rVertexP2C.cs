/*
 * Holds a 2D position plus colour. The Color property packs the four channel fields into one
 * vector and unpacks them again.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using VertexFormat = Sce.PlayStation.Core.Graphics.VertexFormat;


namespace Alvanix.rLib
{
	public struct rVertexP2C
	{
		public float X;
		public float Y;
		public float A;
		public float R;
		public float G;
		public float B;
		
		public rVector4 Color
		{
			get {
				return new rVector4(R, G, B, A);
			}
			set {
				A = value.A;
				R = value.R;
				G = value.G;
				B = value.B;
			}
		}
	}
}
