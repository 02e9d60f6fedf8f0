/*
 * Holds the state of a vertical or horizontal scrolling list: a window of rListContent items whose
 * data index starts at top, plus the currently selected row. Changing top pushes fresh data into
 * every shown item through the controller. The selection is cleared to -1 on Reset, on enable and
 * on every update once initialized.
 */
using System.Collections.Generic;



namespace Alvanix.rLib {
	public class rListContent {
	}
	
	public interface IScrollListDataController {
		/// <summary>
		/// 値の受け渡し
		/// </summary>
		void SetListData( rListContent li, int dataNum );
	}
	
	/// <summary>
	/// 縦横スクロールリスト
	/// </summary>
	public class rScrollList {
		public static readonly rVector2 SLIP_MAX = new rVector2(50, 50);
		
		public enum Direction { Vertical, Horizontal }
		
		public int 		_dispNum = 0;	// 表示数
		public int 		_listNum = 0;	// App内でリストに含む数
		public Direction _direction = Direction.Vertical;
		
		public rRect		_clipArea;		// クランプ範囲
		public float		_slipValue = 0.8f;
		public bool 		enabled;
		
		public string	_listObjectName = "List";
		public int		_behindNum = 1;

		public rScrollbar	_scrollbar;
		
		
		
		
		int _top;

		public int top {
			get {
				return _top;
			}
			// Only a real change reaches the controller: item i gets data index value + i, so with
			// top set to 10 and three items they receive 10, 11 and 12. With no controller
			// attached, only _top changes.
			set {
				if(this.top != value) {
					this._top = value;
					for( int i=0; i<list.Count; i++ ) {
						if(this.controller != null) {
							this.controller.SetListData( this.list[i], value + i );
						
						}
					}
				}
			}
		}
		
		public bool fix {
			// Write-only: fixing the list clears enabled, and unfixing sets it.
			set { this.enabled = !value; }
		}
		public bool isSelected {
			get {
				// A selection exists while selected is zero or more; -1 means none.
				return 0 <= this.selected;
			}
		}
		
		public int selected {
			get;
			private set;
		}
		public rButton selectedButton {
			get;
			private set;
		}
		
		public List<rListContent> list {
			get;
			private set;
		} = new List<rListContent>();
		public IScrollListDataController controller {
			get;
			set;
		}
		
		public bool initialized {
			get;
			private set;
		}
		
		public void Reset() {
			this.selected = -1;
			this.selectedButton = null;
			this.SetScrollbar();
		}
		public void ReturnTop() {
			
		}
		public void SetVisible(bool visible) {
			
		}
		
		/// <summary>
		/// スライドイン
		/// </summary>
		public void SlideIn() {
		}
		public void Scroll( rVector3 value ) {
		}



		#region - Component -
		/// <summary>
		/// Awake
		/// </summary>
		void Awake() {
		}	// void Awake()
		/// <summary>
		/// Start
		/// </summary>
		void Start() {
		}	// void Start()
		void OnDestroy() {
		}	//void OnDestroy()
		
		/// <summary>
		/// enable:True
		/// </summary>
		void OnEnable() {
			this.selected = -1;
			this.selectedButton = null;
		}
		/// <summary>
		/// enable:False
		/// </summary>
		void OnDisable() {
		}
		
		/// <summary>
		/// Returns before touching the selection until initialized is true; after that a selection
		/// lasts only until the next update.
		/// </summary>
		void Update(float dlt) {
			if(!this.initialized)	return;
			
			this.selected = -1;
			this.selectedButton = null;
		}	//void Update()
		
		bool CheckUpOver( rVector3 a, rVector3 b ) {
			return true;
		}
		bool CheckUpOverAbs( rVector3 a, rVector3 b ) {
			return true;
		}
		#endregion
		
		
		
		
		void SetScrollbar() {
		}
	}	//public class rScrollList
}	//namespace Alvanix.rLib
