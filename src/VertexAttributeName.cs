/*
 * Holds the shader vertex attribute names for position, color and texture coordinates as
 * compile-time string constants.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;


namespace Alvanix.rLib
{
	/// <summary>
	/// シェーダーの頂点属性名.
	/// </summary>
	public static class VertexAttributeName
	{
		public const string Position = "a_Position";
		public const string Color = "a_Color";
		public const string TexCoord = "a_TexCoord";
	};
}
