/*
 * Holds one touch sample and converts its raw position into other spaces using the rGraphics
 * screen size and scale rates.
 */
namespace Alvanix.rLib {
	/// <summary>
	/// TouchPad構造体
	/// </summary>
	public class rTouch {
		/// <summary>
		/// 配置を考慮した余白なしの座標
		/// </summary>
		public rVector2 virtualPosition {
			get {
				// Divides by ScreenRate only, with no fit rate, unlike the delta and center-based
				// virtual values.
				return new rVector2(this.position.x/rGraphics.I.ScreenRate.x, this.position.y/rGraphics.I.ScreenRate.y);
			}
		}
		/// <summary>
		/// 画面中央基準の座標
		/// </summary>
		public rVector2 screenPosition {
			get {
				// Moves the origin to the screen center: on a 960 by 544 screen, a touch at (480,
				// 272) gives (0, 0).
				return new rVector2(this.position.x - rGraphics.I.ScreenSize.x/2f, this.position.y - rGraphics.I.ScreenSize.y/2f);
			}
		}
		/// <summary>
		/// 画面中央基準の仮想座標
		/// </summary>
		public rVector2 virtualScreenPosition {
			get {
				// Center-based like screenPosition, then divided on each axis by both the screen
				// rate and the fit rate.
				return new rVector2((this.position.x - rGraphics.I.ScreenSize.x/2f)/(rGraphics.I.ScreenRate.x * rGraphics.I.GetScreenFitRate().x),
				                    (this.position.y - rGraphics.I.ScreenSize.y/2f)/(rGraphics.I.ScreenRate.y * rGraphics.I.GetScreenFitRate().y));
			}
		}
		/// <summary>
		/// 配置を考慮した余白なしの差分座標
		/// </summary>
		public rVector2 virtualDeltaPosition {
			get {
				return new rVector2(this.deltaPosition.x/(rGraphics.I.ScreenRate.x * rGraphics.I.GetScreenFitRate().x),
				                    this.deltaPosition.y/(rGraphics.I.ScreenRate.y * rGraphics.I.GetScreenFitRate().y));
			}
		}
		
		
		public rVector2 deltaPosition;	/// 直前のフレームからの座標の移動量。
		public float    deltaTime;		/// タッチのデータが前回から何秒後に取得されたか。
		public int      id;				/// タッチを一意に識別できるID。
		public rTouchPhase phase;		/// フェーズ。
		public rVector2   position;		/// タッチした座標
		public int      tapCount;		/// タップ数。
		
		public rVector2 originPos;
	}	//public class rTouch
}	//namespace Alvanix.rLib
