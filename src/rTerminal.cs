/*
 * Exposes the account's unique ID, the system language and the gamepad button meaning through
 * static properties that query the platform on every read.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Services;

namespace Alvanix.rLib
{
    /// <summary>
	/// Terminal.
	/// </summary>
	public static class rTerminal
	{
		// ユーザー情報 -------------------------------------/
		public static byte[] UniqueID { get { return AccountInformation.UniqueID; } }

		public enum Lang { Japanese, English, Etc }
		public static Lang Language { 
			get {
				// Only exact tags match: ja-JP gives Japanese, en-US and en-GB give English, and
				// anything else, such as en-AU, gives Etc.
				switch (SystemParameters.Language) {
				case "ja-JP":
				return Lang.Japanese;
				case "en-US":
				case "en-GB":
				return Lang.English;
				default:
				return Lang.Etc;
				}
			}
		}
		public static bool IsEnterWithCircle {
			get { return SystemParameters.GamePadButtonMeaning == GamePadButtonMeaning.Type1; }
		}
	}
}
