using Sce.PlayStation.Core.Graphics;

namespace Alvanix.rLib
{
	/// <summary>
	/// ブレンドにつかうパラメータ値を二つにする
	/// </summary>
	public enum rBlendFuncFactor : byte
	{
		/// <summary>
		///  dest = (0, 0, 0, 0)
		/// </summary>
		Zero = 0,	

		/// <summary>
		///  dest = (1, 1, 1, 1)
		/// </summary>
		One,		

		/// <summary>
		/// dest = (Rs / kR, Gs / kG, Bs / kB, As / kA)
		/// </summary>
		SrcColor,	

		/// <summary>
		/// dest = (1, 1, 1, 1) - (Rs / kR, Gs / kG, Bs / kB, As / kA)
		/// </summary>
		OneMinusSrcColor,	

		/// <summary>
		 /// dest = (As / kA, As / kA, As / kA, As / kA)
		/// </summary>
		SrcAlpha,

		/// <summary>
		/// dest =(1, 1, 1, 1) - (As / kA, As / kA, As / kA, As / kA)
		/// </summary>
		OneMinusSrcAlpha,

		/// <summary>
		 /// dest = (Rd / kR, Gd / kG, Bd / kB, Ad / kA)
		/// </summary>
		DstColor,

		/// <summary>
		/// dest = (1, 1, 1, 1) - (Rd / kR, Gd / kG, Bd / kB, Ad / kA)
		/// </summary>
		OneMinusDstColor,

		/// <summary>
		/// dest = (Ad / kA, Ad / kA, Ad / kA, Ad / kA)
		/// </summary>
		DstAlpha,

		/// <summary>
		/// dest = (1, 1, 1, 1) - (Ad / kA, Ad / kA, Ad / kA, Ad / kA)
		/// </summary>
		OneMinusDstAlpha,

		/// <summary>
		/// dest = (f, f, f, 1)
		/// f = min((As / kA), 1 - (Ad / kA))
		/// </summary>
		SrcAlphaSaturate,
	}

	/// <summary>
	/// ブレンド演算の種類
	/// </summary>
	public enum rBlendFuncMode : byte
	{
		/// <summary>
		///  Cr = CsS + CdD;
		///  Ar = AsS + AdD;
		/// </summary>
		Add = 0,	

		/// <summary>
		/// Cr = CsS - CdD;
		/// Ar = AsS - AdD;
		/// </summary>
		Subtract,

		/// <summary>
		/// Cr = CdD - CsS;
		/// Ar = AdD - AsS;
		/// </summary>
		ReverseSubtract,
	}

	/// <summary>
	/// デプス比較関数
	/// </summary>
	public enum rDepthFuncMode : byte
	{
		/// <summary>
		/// 無条件に描画。
		/// </summary>
		Always,		
		
		/// <summary>
		/// 無条件に描画しない
		/// </summary>
		Never,		
		
		/// <summary>
		/// 等しければ描画すす。
		/// </summary>
		Equal,		
		
		/// <summary>
		/// 等しくなければ描画する。
		/// </summary>
		NotEqual,

		/// <summary>
		/// より小さければ描画する。
		/// </summary>
		Less,		
		
		/// <summary>
		/// より大きければ描画する。
		/// </summary>
		Greater,	
       
		/// <summary>
		/// より小さいか等しければ、描画する。
		/// </summary>
		LEqual,		
		
		/// <summary>
		/// より大きいか等しければ、描画する。
		/// </summary>
		GEqual,
	}

	/// <summary>
	/// テクスチャのフィルタモード
	/// </summary>
	public enum rTextureFilterMode : byte
	{
		/// <summary>
		/// None leaves the filter unset, so the current setting is kept.
		/// </summary>
		None,	//!< 設定されません

		/// <summary>
		/// 最近傍補間 (Nearest Neighbor Interpolation)
		/// </summary>
		Nearest,

		/// <summary>
		/// バイリニア補間 (Bi-Linear Interpolatio)
		/// </summary>
		Linear,
	}
}
