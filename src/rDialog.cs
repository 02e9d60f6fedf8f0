namespace Alvanix.rLib
{
	public interface riDialog
	{
		/// <summary>
		/// Result is only meaningful once State is Finished.
		/// </summary>
		rDialogState State { get; }
		rDialogResult Result { get; }
		rDialogInputMode Mode { get; set; }

		void Open();
		void Abort();
	}

	/// <summary>
	/// ダイアログ状態
	/// </summary>
	public enum rDialogState : byte
	{
		/// <summary>
		///  稼動していない
		/// </summary>
		None,	

		/// <summary>
		/// 稼動中
		/// </summary>
		Running,	

		/// <summary>
		/// 稼動完了状態
		/// </summary>
		Finished,
	}

	/// <summary>
	/// ダイアログ結果
	/// </summary>
	public enum rDialogResult : byte
	{
		/// <summary>
		/// OKボタンが選択された
		/// </summary>
		OK,	

		/// <summary>
		/// キャンセルボタンが選択された
		/// </summary>
		Canceled, 

		/// <summary>
		/// 強制終了
		/// </summary>
		Aborted,	
		
		/// <summary>
		/// エラー発生
		/// </summary>
		Error,		
	}

	/// <summary>
	/// Must keep the platform TextInputMode order, since rKeyboard casts straight between them.
	/// </summary>
	public enum rDialogInputMode : byte
	{
		/// <summary>
		/// Normal text entry.
		/// </summary>
		Normal,

		/// <summary>
		/// ASCII mode (Do not allow the use of multibyte characters). 
		/// </summary>
		Ascii,

		/// <summary>
		/// Password format. Displays '*'.
		/// </summary>
		Password,
	}
}
