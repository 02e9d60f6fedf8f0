/*
 * Names three font styles: regular, bold and italic.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.HighLevel.UI;

namespace Alvanix.rLib
{
	/// <summary>
	/// フォントスタイル
	/// </summary>
	public enum rFontStyle
	{
		Regular,
		Bold,
		Italic,
	}
}
