// Stand-in for the PlayStation Mobile SDK runtime (Sce.PlayStation.Core): only the members rLib calls.
namespace Sce.PlayStation.Core
{
	public struct Vector3
	{
		public float X, Y, Z;

		public Vector3(float x, float y, float z)
		{
			X = x; Y = y; Z = z;
		}
	}

	public struct Vector4
	{
		public float X, Y, Z, W;

		public Vector4(float x, float y, float z, float w)
		{
			X = x; Y = y; Z = z; W = w;
		}
	}

	/// <summary>Column-major 4x4 matrix: Mcr is column c, row r.</summary>
	public struct Matrix4
	{
		public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;
	}

	public static class FMath
	{
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * t;
		}
	}
}
