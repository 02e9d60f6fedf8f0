/*
 * Lists texture pixel formats stored as a 32-bit unsigned value and numbered from None = 0 in
 * declaration order, so Rgba is 1.
 */
using System;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.UI;


namespace Alvanix.rLib
{
	/// <summary>
	/// テクスチャーフォーマット
	/// </summary>
	public enum rPixelFormat : System.UInt32
	{
		None = 0,
		Rgba,
		RgbaH,
		Rgba4444,
		Rgba5551,
		Rgb565,
		LuminanceAlpha,
		LuminanceAlphaH,
		Luminance,
		LuminanceH,
		Alpha,
		AlphaH,
		Depth16,
		Depth24,
		Depth16Stencil8,
		Depth24Stencil8,
	}
}
