/*
 * Keeps a paged grid of touchable slots with a cursor over a longer run of items. Initialize
 * builds one rTouchObject per slot, laid out left to right with a new line after every RowNum
 * slots, and must run before the layout and cursor methods; Start registers the slots with
 * rTouchController and Dispose removes them. The cursor lives in Page, Row and Column, and both
 * the move methods and touches end in CursorItem or Select, which hand the subscriber the slot
 * index on the current page.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Alvanix.rLib
{
	public class rPageList : IDisposable
	{
		public		enum		SelectStyle
		{
			Touch,
			Release,
		}
		
		public		SelectStyle		Style			{	get;		protected set;					}
		private	int					_itemNum;
		public		event Func<rPageList,	int, bool>	OnItemSetHndl;
		public		event Func<rPageList,	int, bool>	OnItemCursorHndl;
		public		event Func<rPageList,	int, bool>	OnItemSelectHndl;
		
		
		private	rRect			_rect;
		public	rRect			Rect
		{
			get {	return	_rect;		}
			protected set {	_rect = value;	}
		}
		private	rVector2		_padding;
		public	rVector2		ListPadding
		{
			get
			{
				return	_padding;
			}
			set
			{
				_padding			= value;
				if( _items!=null )
				{
					// Rebuilds each slot collider with the stored slot size, in Initialize's
					// order: with RowNum 3, slots 0 to 2 fill a line and slot 3 starts the next.
					rRect		r		= new rRect(Rect.x+ListPadding.x, Rect.y+ListPadding.Y, _itemSize.X, _itemSize.Y);
					for( int i=0; i<_items.Length; ++i )
					{
						_items[i].Collider.rect			= r;
						
						if( i%RowNum == RowNum-1)
						{
							r.x = Rect.x+ListPadding.x;
							r.y += r.height;
						}
						else
						{
							r.x += r.width;
						}
					}
				}
			}
		}

		public	int			ItemNum
		{
			get
			{
				return	_itemNum;
			}
			set
			{
				_itemNum = value;
				// Keeps the cursor inside the new count: with 5 items and CursorNo 7, the cursor
				// moves to item 4.
				if( _itemNum <= CursorNo )
				{
					CursorNo = _itemNum-1;
				}
			}
		}
		
		public	int		Row					{get;	protected set;	}
		public	int		Column				{get;	protected set;	}
		public	int		Page				{get;	protected set;	}
		public	int		PageTopNo			{get					{	return	Page*ItemNumPerPage;			}}
		public	int		CursorNo			{
			get 
			{
				return PageTopNo + Row + Column * RowNum;
			}
			set
			{
				// Splits an item number into page, line and place: with RowNum 3 and ColumnNum 2,
				// value 10 gives page 1, remainder 4, Column 1 and Row 1, and CursorNo reads back
				// 6 + 1 + 3 = 10.
				int	page	= 0;
				while( ItemNumPerPage <= value )
				{
					++page;
					value -= ItemNumPerPage;
				}
				if( page != Page )
				{
					SetPage( page );
				}
				int	column	= 0;
				while( RowNum <= value )
				{
					++column;
					value -= RowNum;
				}
				Column	= column;
				Row		= value;
			}
		}
		public	int		RowNum				{get;	protected set;	}
		public	int		ColumnNum			{get;	protected set;	}
		/// <summary>
		/// Integer ceiling of ItemNum over slots per page: 14 items at 6 per page gives 1 + 13 / 6
		/// = 3, and 0 items still gives 1.
		/// </summary>
		public	int		PageNum				{get	{	return	1 + (ItemNum-1) / (RowNum*ColumnNum);			}}
		public	int		ItemNumPerPage		{get	{	return	ColumnNum * RowNum;								}}
		
		private	rVector2	_itemSize;
		private	rTouchObject[]	_items	= null;
		
		private	bool	_isClickable	= false;
		public	bool	IsClickable
		{
			get
			{
				return	_isClickable;
			}
			set
			{
				if( _isClickable != value )
				{
					if( value )
					{
						Array.ForEach(_items
							,delegate(rTouchObject item)
							{	rTouchController.I.Regist(item);			}
						);
					}
					else
					{
						Array.ForEach(_items
							,delegate(rTouchObject item)
							{	rTouchController.I.Remove(item);			}
						);
					}
				}
				_isClickable	= value;
			}
		}
		
		public		rPageList()
		{
		}
		~rPageList()
		{
			Dispose();
		}
		
		
		public	void	Initialize(int row,int column,rVector2	itemSize,SelectStyle style,rCamera camera)
		{
			RowNum	= row;
			ColumnNum	= column;
			Row		= Column	= Page	= 0;
			ItemNum	= row * column;
			
			_items		= new rTouchObject[row*column];
			
			// Page starts at -1 so a first SetPage(0) is not taken as unchanged and does run its
			// refresh.
			Page = -1;
			{
				rRect		r		= new rRect(Rect.x+ListPadding.x, Rect.y+ListPadding.Y, itemSize.X, itemSize.Y);
				for( int i=0; i<_items.Length; ++i )
				{
					_items[i]				= new rTouchObject();
					_items[i].Collider.rect	= r;
					_items[i].Camera		= camera;
					
					if( style == SelectStyle.Touch )
					{
						_items[i].OnTouchDownEvent	+= OnItemSelect;
					}
					else
					{
						_items[i].OnTouchUpEvent	+= OnItemSelect;
					}
					
					if( i%row == row-1)
					{
						r.x = Rect.x+ListPadding.x;
						r.y += r.height;
					}
					else
					{
						r.x += r.width;
					}
				}
				_rect.width	= itemSize.x * row + ListPadding.x*2;
				_rect.height= itemSize.y * column + ListPadding.y*2;
				_itemSize	= itemSize;
			}
		}
		
		public	void	SetCamera(rCamera camera)
		{
			for( int i=0; i<_items.Length; ++i )
			{
				_items[i].Camera		= camera;
			}
		}
		
		public	void	Start()
		{
			IsClickable		= true;
		}
		
		public	void	Dispose()
		{
			if( _items != null )
			{
				for( int i=0; i<_items.Length; ++i )
				{
					rTouchController.I.Remove(_items[i]);
					_items[i]	= null;
				}
				_items		= null;
			}
		}

		public	void	SetPosition(rVector2 pos,rAnchor.At anchor)
		{
			// Turns pos from the given anchor into the upper-left corner, so LowerRight subtracts
			// full width and height, then shifts every collider by the same offset.
			rVector2	p	= rAnchor.AnchorPos(pos,Rect.width , Rect.height, anchor, rAnchor.At.UpperLeft);
			
			rVector2	d	= new rVector2(p.x - Rect.x ,p.y - Rect.y);

			_rect.x	= p.x;
			_rect.y	= p.y;
			
			foreach(rTouchObject item in _items)
			{
				item.Collider.rect	+= d;
			}
		}
		public	void	SetSize(float width,float height)
		{
			_rect.width		= width;
			_rect.height	= height;
		}

		public	bool	GetItemRect(int no, out rRect rect)
		{
			rect	= rRect.Zero;
			if( this._items.Length <= no )
			{
				return	false;
			}
			rect	= this._items[no].Collider.rect;
			return	true;
		}
		
		public	bool	GetCurrentItemRect(out rRect rect)
		{
			rect	= rRect.Zero;
			int no	= this.Row + this.Column * RowNum;
			if( no < 0 || ColumnNum * RowNum <= no )
			{
				return	false;
			}
			return	GetItemRect(no, out rect);
		}
		
		
		
		/// <summary>
		/// no is a slot index on the current page and the page stays as it is; returns the cursor
		/// handler's result, or false with no subscriber.
		/// </summary>
		public	bool	CursorItem(int no)
		{
			if( this._items.Length <= no )
			{
				return	false;
			}
			this.Column	= no / RowNum;
			this.Row		= no % RowNum;
			return	 OnItemCursorHndl!=null ? OnItemCursorHndl(this,no) : false;
		}
		
		public	bool	CursorItem(int row,int column)
		{
			return	CursorItem( row + column * RowNum );
		}
		
		public	bool	Up()
		{
			// From the first line, wraps to the last line holding items: on the final page of 14
			// items at RowNum 3, left_item is 2 and max is 1, so column 0.
			int	column	= this.Column - 1;
			if( column < 0 )
			{
				int	max = this.ColumnNum;
				if( this.Page + 1 == this.PageNum )
				{
					int		left_item	= this.ItemNum - this.PageTopNo;
					max		= (left_item-1) / RowNum + 1;
				}
				column	= max-1;
			}
			// A short last line keeps the cursor on its last item.
			return	CursorItem(Math.Min(Row, this.ItemNum - this.PageTopNo - column*RowNum - 1),column);
		}
		
		public	bool	Down()
		{
			int	column	= this.Column + 1;
			int	max		= this.ColumnNum;
			if( this.Page + 1 == this.PageNum )
			{
				int		left_item	= this.ItemNum - this.PageTopNo;
				max		= (left_item-1) / RowNum + 1;
			}
			if( max <= column )
			{
				column	= 0;
			}
			return	CursorItem(Math.Min(Row, this.ItemNum - this.PageTopNo - column*RowNum - 1),column);
		}
		
		public	bool	Left()
		{
			// Wraps to the last place of the line; on the final page only as far as items remain,
			// so a line holding 2 items wraps to place 1.
			int	row		= Row-1;
			if( row < 0 )
			{
				int	max = this.RowNum;
				if( this.Page + 1 == this.PageNum )
				{
					int	left_item	= this.ItemNum - this.PageTopNo - this.RowNum*this.Column;
					max		= Math.Min( max, left_item );
				}
				row		= max-1;
			}
			return	CursorItem(row,Column);
		}
	
		public	bool	Right()
		{
			int	row		= this.Row + 1;
			int	max		= this.RowNum;
			if( this.Page + 1 == this.PageNum )
			{
				int	left_item	= this.ItemNum - this.PageTopNo - this.RowNum*this.Column;
				max		= Math.Min( max, left_item );
			}
			if( max <= row )
			{
				row	= 0;
			}
			return	CursorItem(row,Column);
		}
		
		public	bool	NextPage()
		{
			return	SetPage(Page+1);
		}
		
		public	bool	PrevPage()
		{
			return	SetPage(Page-1);
		}
		
		// ページをセットする
		public	bool	SetPage( int page )
		{
			// Wraps out-of-range pages, so with PageNum 3 page -1 becomes 2 and page 3 becomes 0,
			// which makes NextPage and PrevPage cycle.
			while( page < 0 )
			{
				page	+= this.PageNum;
			}
			
			while( this.PageNum <= page )
			{
				page	-= this.PageNum;
			}
			
			if( Page == page )
			{
				return	false;
			}
			
			Page		= page;
			// Steps the cursor back onto an existing item: 14 items, page 2, Row 1, Column 1 gives
			// 16, then 15, then 14 at Row 2 of Column 0, stopping at 13.
			while( this.ItemNum <= this.CursorNo )
			{
				if( 0 < this.Row )
				{
					this.Row	-= 1;
				}
				else
				{
					this.Column	-= 1;
					this.Row	= this.RowNum-1;
				}
			}
			
			if( this.OnItemSetHndl != null )
			{
				// Runs for every slot, including those past the last item, before IsEnable is
				// updated below; return values are ignored.
				for( int i=0; i<_items.Length; ++i )
				{
					OnItemSetHndl(this,i);
				}
			}
			
			for( int i=0; i<this.ItemNumPerPage; ++i )
			{
				this._items[i].IsEnable	= (this.PageTopNo + i < this.ItemNum);
			}
			
			return	true;
		}
		
		public	bool	Select()
		{
			return	this.OnItemSelectHndl!=null ? OnItemSelectHndl(this,Row+Column*RowNum) : false;
		}
		
		public void Update(float dlt)
		{
		}

		protected	void	OnItemSelect(rTouchControllData data)
		{
			// A release away from every object brings no data, and selects nothing.
			if( data == null )	return;
			// A touch on the slot already under the cursor selects it and a touch elsewhere moves
			// the cursor, so two touches on one slot first move, then select.
			for( int i=0; i<_items.Length; ++i )
			{
				if( _items[i].Collider == data.target.Collider && _items[i].IsEnable )
				{
					int		c	= Row + Column*RowNum;
					if(  c == i )
					{
						Select();
					}
					else
					{
						CursorItem(i);
					}
				}
			}
		}

		
	}
}
