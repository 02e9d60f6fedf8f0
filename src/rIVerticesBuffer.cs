using Sce.PlayStation.Core.Graphics;

namespace Alvanix.rLib
{
	/// <summary>
	/// プリミティブの生成方法
	/// </summary>
	public enum rDrawMode : ushort
	{
		/// <summary>
		/// The values mirror the platform draw modes from zero, so a cast can pass them through.
		/// </summary>
		Points        = 0x0000, //!< Point list.
		Lines         = 0x0001, //!< Line list.
		LineStrip     = 0x0002, //!< Line strip.
		Triangles     = 0x0003, //!< Triangle list.
		TriangleStrip = 0x0004, //!< Triangle strip.
		TriangleFan   = 0x0005, //!< Triangle fan.
	}

	public interface rIVerticesBuffer
	{
		/// <summary>
		/// mode picks how the stored vertices are joined into primitives.
		/// </summary>
		void Draw(rDrawMode mode);
	}
}
