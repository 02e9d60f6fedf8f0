/*
 * Carries one touch to a touch object: the raw rTouch, the object it was aimed at, and the hit
 * position.
 */
namespace Alvanix.rLib {
	/// <summary>
	/// タッチオブジェクトへ渡すタッチ情報
	/// </summary>
	public class rTouchControllData {
		public readonly rTouch touch;
		public rITouchObject target;
		
		public rVector3 originPos {
			get;
			set;
		}
		public rVector3 hitPos {
			get;
			set;
		}
		public rVector3 direction {
			get;
			set;
		}
		
		public rTouchControllData( rTouch touch ) {
			this.touch = touch;
		}
	}	//public class rTouchControllData
}	//namespace Alvanix.rLib
