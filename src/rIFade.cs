namespace Alvanix.rLib
{
	/// <summary>
	/// フェードインターフェイス
	/// </summary>
	public interface rIFade : rIRenderer, rIActor
	{
		/// <summary>
		/// フェードの深度値
		/// </summary>
		float Depth { get; set; }
		/// <summary>
		/// IsBusy stays true while a fade runs.
		/// </summary>
		bool IsBusy { get; }
		bool IsFadeOut { get; }

		/// <summary>
		/// フェードイン
		/// </summary>
		bool FadeIn(float time);
		/// <summary>
		/// time is the fade length; the bool reports whether it started.
		/// </summary>
		bool FadeOut(float time);
	}
}
