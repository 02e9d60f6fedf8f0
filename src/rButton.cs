namespace Alvanix.rLib {
	/// <summary>
	/// Button系ジェネレート
	/// </summary>
	public abstract class rIButton {
		/// <summary>
		/// プッシュ時の初回のみtrue
		/// </summary>
		public bool push {
			get;
			set;
		}
		/// <summary>
		/// プッシュされている間中はtrue
		/// </summary>
		public bool hold {
			get;
			set;
		}
		/// <summary>
		/// リリース時にtrue
		/// </summary>
		public bool release {
			get;
			set;
		}
		/// <summary>
		/// 指が離れた時にtrue
		/// </summary>
		public bool drop {
			get;
			set;
		}
		
		protected rTexture _normal;
		protected rTexture _hover;
		protected rTexture _active;
		
		protected bool enabled = false;
		
		
		
		
		
		/// <summary>
		/// ボタン設定
		/// </summary>
		public void SetButton( rTexture normal, rTexture hover, rTexture active ) {
		}
		/// <summary>
		/// 状態リセット
		/// </summary>
		void OnEnable() {
			push = hold = release = drop = false;
		}
		void OnDisable() {
		}
		/// <summary>
		/// Enable/Disable
		/// </summary>
		public abstract void SetEnable(bool enable);
		public abstract bool GetEnable();
	}	//public class rIButton

	/// <summary>
	/// Button
	/// </summary>
	public class rButton : rIButton, rITouchObject, rIActor {
		/// <summary>
		/// Seconds after release during which the back timer stays active.
		/// </summary>
		static readonly float BACK_SECONDS = 0.1f;
		
		#region - Property -
		public rCollider Collider {
			get;
			set;
		}
		
		public rCamera Camera {
			get;
			set;
		}

		#endregion
		
		
		bool _pushed = false;
		bool _oncursor = false;
		float _backCnt = 0;
		rSprite _sprite = new rSprite(true);
		
		
		public bool IsEnable {
			get;
			protected set;
		}
		public override void SetEnable(bool enable)
		{
			this.release = false;
			this.push        = false;
			this.hold     = false;
			this.enabled        = enable;
		}
		public override bool GetEnable()
		{
			return enabled;
		}
		
		public rTouchControllData touchData {
			get;
			private set;
		}

		/// <summary>
		/// 触れた
		/// </summary>
		public void OnCursorIn( rTouchControllData tcdata ) {
			// A disabled button ignores every touch event and keeps its flags unchanged.
			if(!enabled)	return;
			_backCnt = -1;
			_oncursor = enabled;
		}
		/// <summary>
		/// 離れた
		/// </summary>
		public void OnCursorOut( rTouchControllData tcdata ) {
			if(!this.enabled)	return;
			this.touchData = tcdata;
			this._oncursor = false;
		}
		/// <summary>
		/// 触れている間
		/// </summary>
		public void OnCursorOn( rTouchControllData tcdata ) {
			if(!this.enabled)	return;
			touchData = tcdata;
			_oncursor = enabled;
		}
		/// <summary>
		/// タッチ
		/// </summary>
		public void OnTouchDown( rTouchControllData tcdata ) {
			if(!enabled) 		return;
			if(this.enabled) {
				this.push = this._pushed = true;
			}
			this.hold = this.release = false;
			touchData = tcdata;
		}	//public void OnTouchDown( rTouchControllData tcdata )
		/// <summary>
		/// リリース
		/// </summary>
		public void OnTouchUp( rTouchControllData tcdata ) {
			if(!enabled) 		return;
			// A release counts only if this button received the touch down, and the finger was
			// still on it or still in its first pressed frame.
			this.release = this.enabled && this._pushed && (push || _oncursor);
			this.drop = true;		// 指が離れたタイミング
			this.push = this.hold = false;
			this._pushed = false;
			this.touchData = tcdata;
			this._oncursor = false;
			this._backCnt = BACK_SECONDS;
		}	//public void OnTouchUp( rTouchControllData tcdata )
		/// <summary>
		/// タッチしながら移動
		/// </summary>
		public void OnTouchSlide( rTouchControllData tcdata ) {
			if(!enabled) 	return;
			this.release = this.push = false;
			if(this.enabled) {
				this.hold = true;
			}
			this.touchData = tcdata;
		}
		
		
		#region - Component Function -
		/// <summary>
		/// 初期化・登録
		/// </summary>
		void Awake() { 
			this.push = this.hold = this.release = this.drop = false;
			_backCnt = -1f;
			rTouchController.I.Regist( this );
		}
		void Start() {
		}
		/// <summary>
		/// 消滅時
		/// </summary>
		void OnDestroy() {
			rTouchController.I.Remove( this );
		}
		
		/// <summary>
		/// 更新
		/// </summary>
		public void Update( float dlt ) {
			// The event flags last one frame: every Update clears them, so they must be read
			// between the touch controller's dispatch and this call.
			this.release = this.push = this.hold = this.drop = false;
			
			// リリース→タップを1回しか受け付けなくする為にタイマーで制御
			if( 0f <= this._backCnt ) {
				this._backCnt -= dlt;
				if( this._backCnt <= 0f ) {
					this._backCnt = -1f;
				}
			}
		}
		#endregion
	}	//public class rButton : rIButton {
}	//namespace Alvanix.rLib
