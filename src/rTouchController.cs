/*
 * Routes touch input to registered touch objects once per frame. Initialize must run first; it
 * keeps the input source and allocates one drag slot per possible finger. Update dispatches each
 * finger by phase: a press goes to the first registered object whose collider contains it, and
 * that object keeps the slot, while slides and the release go back to the slot's owner. The first
 * finger also drives one cursor that raises in, on and out callbacks.
 */
using System;
using System.Collections.Generic;



namespace Alvanix.rLib {
	/// <summary>
	/// Touchデータ管理
	/// 任意のオブジェクトにrITouchObjectアタッチ
	/// </summary>
	public class rTouchController {
		static public readonly rTouchController I = new rTouchController();
		
		/// <summary> タッチオブジェクトリスト </summary>
		private List<rITouchObject>	_touchObjectList = new List<rITouchObject>();
		private rITouchObject[]		_dragObject;
		private rITouchObject		_cursorObject;
		
		private rInputTouch			_input;
		
		public bool isTouchObject {
			get { return _dragObject[0] != null; }
		}
		public rITouchObject touchObject {
			get { return _dragObject[0]; }
		}
		public rITouchObject GetTouchObject(int no) {
			// Slots run from 0 to TouchMax minus 1.
			return no < _dragObject.Length ? _dragObject[no] : null;
		}
		
		
		/// <summary>
		/// TouchObject登録
		/// </summary>
		public void Regist( rITouchObject obj ) {
			// Registration order matters: hit testing walks this list from the front, so earlier
			// objects win where colliders overlap.
			this._touchObjectList.Add( obj );
		}
		/// <summary>
		/// TouchObject削除
		/// </summary>
		public void Remove( rITouchObject obj ) {
			this._touchObjectList.Remove( obj );
		}
		
		/// <summary>
		/// 始動
		/// </summary>
		public void Initialize( rInputTouch touch ) {
			this._input = touch;
			this._dragObject = new rITouchObject[touch.TouchMax];
		}
		
		/// <summary>
		/// 毎フレーム
		/// </summary>
		public void Update() {
			// With no registered objects or invalid input, the frame ends before slots or the
			// cursor are touched.
			if(this._touchObjectList.Count <= 0)	return;
			if(this._input.Invalid)	return;
			
			int touchNum = Math.Min( this._input.TouchCount, this._input.TouchMax );
			// タッチ数だけ回す
			for( int no=0; no<touchNum; no++ ) {
				// A slot whose finger has gone holds no touch; its owner was released at Ended.
				if( _input.GetTouch(no) == null )	continue;
				if( _input.GetTouch(no).phase.Equals( rTouchPhase.Began ) ) {
					_dragObject[no] = this.TouchDown( _input.GetTouch(no), no );
				} else if( _input.GetTouch(no).phase.Equals( rTouchPhase.Ended ) ) {
					this.TouchUp( _input.GetTouch(no), no );
				} else if( !_input.GetTouch(no).phase.Equals( rTouchPhase.Canceled ) ) {
					this.TouchSlide( _input.GetTouch(no), no );
				}
			}
			// Slots beyond the current finger count are emptied without an OnTouchUp call.
			for( int no=touchNum; no<_dragObject.Length; no++ ) {
				_dragObject[no] = null;
			}
			// The first touch moves the one cursor while it is down; otherwise no object has it.
			rTouch first = _input.GetTouch(0);
			bool down = first != null && !first.phase.Equals( rTouchPhase.Ended ) && !first.phase.Equals( rTouchPhase.Canceled );
			this._cursorObject = down ? this.CursorOn( first, 0 ) : null;
		}	//public void Update()
		private rITouchObject CursorOn( rTouch touch, int no ) {
			//触れているオブジェクトの取得
			rITouchObject oldTouching = this._cursorObject;
			rTouchControllData tcdata;
			// Staying on one object sends OnCursorOn; moving to another sends OnCursorIn to the
			// new one before OnCursorOut to the old one, which gets fresh data if the touch missed
			// every collider.
			rITouchObject touching = this.FindContainsObject( touch, out tcdata );
			//触れているオブジェクトチェック
			if(oldTouching != null || touching != null) {
				//触れている対象は同じか
				if(oldTouching == touching) {	//同じ対象に触れている
					oldTouching.OnCursorOn( tcdata );
				} else {						//対象が変わる
					if(touching != null)		touching.OnCursorIn( tcdata );
					if(oldTouching != null) {
						if(tcdata == null)	tcdata = new rTouchControllData(touch);
						tcdata.target = oldTouching;
						oldTouching.OnCursorOut( tcdata );
					}
				}
			}
			return touching;
		}
		private rITouchObject TouchDown( rTouch touch, int no ) {
			rTouchControllData tcdata;
			rITouchObject sendObject;
			//タッチオブジェクト取得
			sendObject = this.FindContainsObject( touch, out tcdata );
			//タッチ開始処理
			if( sendObject != null ) {
				sendObject.OnTouchDown( tcdata );
			}
			return sendObject;
		}
		private rITouchObject TouchUp( rTouch touch, int no ) {
			rITouchObject oldObject = _dragObject[no];
			//タッチ時のオブジェクトがあれば
			if( _dragObject[no] != null ) {
				rTouchControllData tcdata;
				// The release goes to the object that received the press even if the finger lifts
				// elsewhere; the data names the object now under the finger, and is null when it
				// lifts outside every collider.
				rITouchObject currentObject = this.FindContainsObject( touch, out tcdata);
				if(currentObject != null) {
					tcdata.target = currentObject;
				}
				//終了処理
				_dragObject[no].OnTouchUp( tcdata );
				_dragObject[no] = null;
			}
			return oldObject;
		}
		private rITouchObject TouchSlide( rTouch touch, int no ) {
			if( _dragObject[no] != null ) {
				rTouchControllData tcdata;
				// Slides build their data directly instead of hit testing, so the owner keeps
				// receiving moves after the finger leaves its collider.
				tcdata = new rTouchControllData(touch);
				tcdata.hitPos = new rVector3(touch.position, 0);
				tcdata.target = _dragObject[no];
				_dragObject[no].OnTouchSlide( tcdata );
			}
			return _dragObject[no];
		}
		
		/// <summary>
		/// OnTouchEvent
		/// </summary>
		private rITouchObject FindContainsObject( rTouch touch, out rTouchControllData data ) {
			foreach( var obj in this._touchObjectList ) {
				rCollider col = obj.Collider;
				rRect rect;
				//カメラの情報も加味し全体にかかるマトリクスを計算
				if(obj.Camera != null) {
					// With a camera, the collider rect is first transformed by the camera's
					// combined matrix, then tested against the raw touch position.
					obj.Camera.AllMatrix.TransformPoint( ref col.rect, out rect );
				} else {
					rect = col.rect;
				}
				if(rect.IsInside(touch.position)) {
					data = new rTouchControllData(touch);
					data.hitPos = new rVector3(touch.position, 0);
					data.target = obj;
					return obj;
				}
			}
			// No hit gives null data as well as a null object.
			data = null;
			return null;
		}	//private rITouchObject FindContainsObject( rTouch touch, out rTouchControllData data )
	}	//public class rTouchController
}	//namespace Alvanix.rLib
