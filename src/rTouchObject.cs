/*
 * Lets code receive touches by subscribing to events instead of implementing rITouchObject: each
 * interface callback forwards its data to the matching event and does nothing when no handler is
 * attached. The constructor creates a collider and sets IsEnable, so the object can be registered
 * with rTouchController once its collider rect is filled in.
 */
using System;



namespace Alvanix.rLib {
	
	/// <summary>
	/// オブジェクトのTouch処理を汎用化
	/// </summary>
	public class rTouchObject : rITouchObject {
		#region - Event -
		public event Action<rTouchControllData> OnTouchDownEvent;
		public event Action<rTouchControllData> OnTouchUpEvent;
		public event Action<rTouchControllData> OnTouchSlideEvent;
		public event Action<rTouchControllData> OnCursorInEvent;
		public event Action<rTouchControllData> OnCursorOutEvent;
		public event Action<rTouchControllData> OnCursorOnEvent;
		/// <summary> タップ </summary>
		public void OnTouchDown(rTouchControllData tcdata) {
			// Handlers run during rTouchController.Update, one after another in subscription
			// order.
			if(this.OnTouchDownEvent != null)	this.OnTouchDownEvent(tcdata);
		}
		/// <summary> リリース </summary>
		public void OnTouchUp(rTouchControllData tcdata) {
			if(this.OnTouchUpEvent != null)		this.OnTouchUpEvent(tcdata);
		}
		/// <summary> ドラッグ </summary>
		public void OnTouchSlide(rTouchControllData tcdata) {
			if(this.OnTouchSlideEvent != null)	this.OnTouchSlideEvent(tcdata);
		}
		/// <summary> 触れた瞬間 </summary>
		public void OnCursorIn(rTouchControllData tcdata) {
			if(this.OnCursorInEvent != null)	this.OnCursorInEvent(tcdata);
		}
		/// <summary> 離れた瞬間 </summary>
		public void OnCursorOut(rTouchControllData tcdata) {
			if(this.OnCursorOutEvent != null)	this.OnCursorOutEvent(tcdata);
		}
		/// <summary> 触れている間 </summary>
		public void OnCursorOn(rTouchControllData tcdata) {
			if(this.OnCursorOnEvent != null)	this.OnCursorOnEvent(tcdata);
		}
		#endregion

		#region - Property -
		public bool IsEnable {
			get;
			set;
		}
		public rCollider Collider {
			get;
			set;
		}
		public rCamera Camera {
			get;
			set;
		}
		#endregion
		
		
		
		public rTouchObject() {
			this.Collider = new rCollider();
			this.IsEnable = true;
		}
	}	//public class rTouchObject : rITouchObject
}	//namespace Alvanix.rLib
