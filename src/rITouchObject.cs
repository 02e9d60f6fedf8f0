/*
 * Describes a touch target that receives down, up and slide events and cursor in, out and on
 * events, each with touch data, and exposes an enable flag, a collider and a camera. rTouchPhase
 * names the stage of a touch.
 */
namespace Alvanix.rLib
{
	/// <summary>
	/// タッチターゲットのインターフェイス
	/// </summary>
	public interface rITouchObject
	{
		void OnTouchDown(rTouchControllData tcdata);
		void OnTouchUp(rTouchControllData tcdata);
		void OnTouchSlide(rTouchControllData tcdata);
		void OnCursorIn(rTouchControllData tcdata);
		void OnCursorOut(rTouchControllData tcdata);
		void OnCursorOn(rTouchControllData tcdata);
		bool IsEnable { get; }
		rCollider Collider { get; set;  }
		rCamera Camera { get; set; }
	}

	/// <summary>
	/// タッチ状態
	/// </summary>
	public enum rTouchPhase
	{
		/// <summary>
		/// Zero, so a default rTouchPhase value reads as None.
		/// </summary>
		None = 0,
		Began,		//!< タップの始まり
		Moved,		//!< 対象が移動した
		Stationary, //!< 対象がずっとタップしている
		Ended,		//!< タップの終わり
		Canceled,	//!< タップがキャンセルされた
	}
}
