/*
 * Adapts the platform TextInputDialog to riDialog by passing open, abort, text and dispose through
 * to one dialog created in the constructor. State, Result and Mode are converted by casting the
 * platform enum values through byte. Their meaning therefore depends on the numbers of the rDialog
 * enums matching the platform's, so members of either side must not be reordered.
 */
using Sce.PlayStation.Core.Environment;

namespace Alvanix.rLib
{
	/// <summary>
	/// キーボードクラス
	/// </summary>
	public class rKeyboard : riDialog, System.IDisposable
	{
		// 変数 ----------------------------------/
		private TextInputDialog _dialog;

		// プロパティ ---------------------------/
		// 状態
		public rDialogState State { 
			get { return (rDialogState)(byte)_dialog.State; }
		}
		public rDialogResult Result {
			get { return (rDialogResult)(byte)_dialog.Result; }
		}
		public rDialogInputMode Mode {
			get { return (rDialogInputMode)(byte)_dialog.Mode; }
			set { _dialog.Mode = (TextInputMode)value; }
		}
		public string Text {
			get { return _dialog.Text; }
			set { _dialog.Text = value; }
		}

		// メソッド -----------------------------/
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public rKeyboard()
		{
			_dialog = new TextInputDialog();
		}
		public void Dispose()
		{
			_dialog.Dispose();
		}

		/// <summary>
		/// Open this instance.
		/// </summary>
		public void Open()
		{
			_dialog.Open();
		}

		/// <summary>
		/// Abort this instance.
		/// </summary>
		public void Abort()
		{
			_dialog.Abort();
		}
	}
}
