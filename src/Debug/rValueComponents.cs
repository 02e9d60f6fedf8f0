/*
 * Four editable debug-menu items that each show a name followed by a value text, and change the
 * value from left and right input. Each item keeps its value in a field. In OpenParent it creates
 * the value text from the parent window's font and color and places it after the name. After that,
 * the text is rewritten whenever the Value setter receives a different value; before OpenParent
 * the text is null, so the setter skips redrawing. Decide input runs the item's action instead of
 * changing the value, and every setter raises OnChange only when the value actually differs.
 */
using System;
using System.Collections.Generic;

namespace Alvanix.rLib.Debug
{
	
	/// <summary>
	/// A boolean item shown as O or X; left and right both flip it.
	/// </summary>
	public class rCheckBox : rComponent
	{
		private rFontText _valueFont;
		private bool _state;

		public override object Value
		{
			get
			{
				return _state;
			}
			set
			{
				// Value must be a boxed bool; any other type makes the cast throw.
				if (this._state != (bool)value)
				{
					this._state = (bool)value;
					if (_valueFont != null)
					{
						this._valueFont.Set(string.Format("{0}", this._state ? "O": "X"), GlobalPosition.x + NameSize.x, GlobalPosition.y, GlobalPosition.z, Parent.Color, true);
					}
					this.OnChange();

				}
			}
		}

		/// <summary>
		/// Adds the value text's width to the base size; it reads _valueFont, so it needs
		/// OpenParent to have run first, as in the other three items.
		/// </summary>
		public override rVector2 Size
		{
			get
			{
				return new rVector2(_valueFont.Bounds.width, 0) + base.Size;
			}
		}

		public rCheckBox(string name,  bool init)
			: base(name)
		{
			this._state = init;
		}

		/// <summary>
		/// Disposes the value text too and clears it, so a later Value set skips redrawing.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			if (_valueFont != null) {
				this._valueFont.Dispose(); 
			}
			this._valueFont = null;
		}

		public override void Update(float delta)
		{
		}

		public override bool Controll(rIBasicInput input)
		{
			if (input.IsDecide())
			{
				OnAction();
				input.Use();
			}
			else if (input.IsLeft() || input.IsRight())
			{
				Value = !_state;
				input.Use();
			}
			return true;
		}

		protected override void RenderThis()
		{
			base.RenderThis();
			RenderText(_valueFont);
		}

		public override void SetParent(rWindow parent)
		{
			base.SetParent(parent);
		}

		/// <summary>
		/// The value text is built here because it needs the parent's font and color; the returned
		/// bounds are what the window uses to step down to the next item.
		/// </summary>
		public override rRect OpenParent(rVector3 pos)
		{
			base.OpenParent(pos);
			this._valueFont = this.Parent.Font.CreateFontText(true);
			_valueFont.Set(string.Format("{0}", this._state ? "O" : "X"), GlobalPosition.x + NameSize.x, GlobalPosition.y, GlobalPosition.z, Parent.Color, true);
			return _valueFont.Bounds;
		}
	}
	
	/// <summary>
	/// Picks one string from a list; left and right step the index with wrap-around, and Value is
	/// the index, not the string.
	/// </summary>
	public class rComboBox : rComponent
	{
		private rFontText _valueFont;
		private string[] _values;
		private int _idx;
		public override object Value
		{
			get
			{
				return _idx;
			}
			set
			{
				if (this._idx != (int)value)
				{
					this._idx = (int)value;
					// Wrap example with three values: 0 minus one gives -1, which becomes 2, and 2
					// plus one gives 3, which becomes 0; any negative index becomes the last one
					// and any index at or past the length becomes 0.
					if (_idx < 0) { _idx = _values.Length - 1; }
					if (_values.Length <= _idx) { _idx = 0; }

					if (_valueFont != null)
					{
						_valueFont.Set(string.Format("{0}", this._values[_idx]), GlobalPosition.x + NameSize.x, GlobalPosition.y, GlobalPosition.z, Parent.Color, true);
					}
					this.OnChange();
				}
			}
		}

		public override rVector2 Size
		{
			get
			{
				return new rVector2(_valueFont.Bounds.width, 0) + base.Size;
			}
		}

		/// <summary>
		/// The choices are the enum type's member names, in Enum.GetNames order.
		/// </summary>
		public rComboBox(string name, Type e)
			: base(name)
		{
			this._values = Enum.GetNames(e);
		}

		public rComboBox(string name, params string[] values)
			: base(name)
		{
			this._values = values;
		}

		/// <summary>
		/// Each element's ToString text becomes a choice; a null element makes ToString throw.
		/// </summary>
		public rComboBox(string name, System.Collections.IEnumerable list)
			: base(name)
		{
			this.ResetCombo(list);
		}

		public override void Dispose()
		{
			base.Dispose();
			if (_valueFont != null)
			{
				this._valueFont.Dispose();
			}
			this._valueFont = null;
		}

		public void ResetCombo(Type e)
		{
			ResetCombo(Enum.GetNames(e));
		}

		/// <summary>
		/// Replaces the choices and returns to the first one without raising OnChange; once the
		/// text exists, values needs at least one entry, since element 0 is read.
		/// </summary>
		public void ResetCombo(params string[] values)
		{
			this._values = values;
			this._idx = 0;
			if (_valueFont != null)
			{
				_valueFont.Set(string.Format("{0}", this._values[_idx]), GlobalPosition.x + NameSize.x, GlobalPosition.y, GlobalPosition.z, Parent.Color, true);
			}
		}

		public void ResetCombo(System.Collections.IEnumerable list)
		{
			List<string> sets = new List<string>();
			foreach (object obj in list)
			{
				sets.Add(obj.ToString());
			}
			this.ResetCombo(sets.ToArray());
		}

		public override void Update(float delta)
		{
		}

		public override bool Controll(rIBasicInput input)
		{
			if (input.IsDecide())
			{
				OnAction();
				input.Use();
			}
			else if (input.IsLeft() || input.IsRight())
			{
				if (input.IsLeft())
				{
					Value = _idx -1;
				}
				else
				{
					Value = _idx +1;
				}
				input.Use();
			}
			return true;
		}

		protected override void RenderThis()
		{
			base.RenderThis();
			RenderText(_valueFont);
		}

		public override void SetParent(rWindow parent)
		{
			base.SetParent(parent);
		}

		public override rRect OpenParent(rVector3 pos)
		{
			base.OpenParent(pos);
			this._valueFont = Parent.Font.CreateFontText(true);
			// _values[_idx] needs a non-empty list here.
			_valueFont.Set(string.Format("{0}", this._values[_idx]), GlobalPosition.x + NameSize.x, GlobalPosition.y, GlobalPosition.z, Parent.Color, true);
			return _valueFont.Bounds;
		}
	}

	/// <summary>
	/// An integer between min and max that left and right change by step, wrapping past either end.
	/// </summary>
	public class rIntValue : rComponent
	{
		private rFontText _valueFont;
		private int _value;
		private int _min;
		private int _max;
		private int _step;

		public override object Value
		{
			get
			{
				return _value;
			}
			set
			{
				if (this._value != (int)value)
				{
					this._value = (int)value;
					// Wrap example with min 0, max 10, step 3: 9 plus 3 is 12, above max, so it
					// becomes 0; 0 minus 3 is -3, below min, so it becomes 10. The landing point
					// is always the opposite bound, not a remainder.
					if (_value < _min) { _value = _max; }
					if (_max < _value) { _value = _min; }
					// OnChange runs before the text is redrawn, here and in the float item, so
					// listeners already see the new number.
					this.OnChange();

					if (_valueFont != null)
					{
						this._valueFont.Set(string.Format("{0}", this._value), GlobalPosition.x + NameSize.x, GlobalPosition.y, GlobalPosition.z, Parent.Color, true);
					}

				}
			}
		}

		public override rVector2 Size
		{
			get
			{
				return new rVector2(_valueFont.Bounds.width, 0) + base.Size;
			}
		}

		/// <summary>
		/// Starts at min with a step of 1.
		/// </summary>
		public rIntValue(string name, int min, int max)
			: base(name)
		{
			this._value = min;
			this._min = min;
			this._max = max;
			this._step = 1;
		}

		public rIntValue(string name, int min, int max, int step)
			: base(name)
		{
			this._value = min;
			this._min = min;
			this._max = max;
			this._step = step;
		}

		public override void Dispose()
		{
			base.Dispose();
			if (_valueFont != null)
			{
				this._valueFont.Dispose();
			}
			this._valueFont = null;
		}

		public override void Update(float delta)
		{
		}

		public override bool Controll(rIBasicInput input)
		{
			if (input.IsDecide())
			{
				OnAction();
				input.Use();
			}
			else if (input.IsLeft() || input.IsRight())
			{
				if (input.IsLeft())
				{
					Value = _value - _step;
				}
				else
				{
					Value = _value + _step;
				}
				input.Use();
			}
			return true;
		}

		protected override void RenderThis()
		{
			base.RenderThis();
			RenderText(_valueFont);
		}

		public override void SetParent(rWindow parent)
		{
			base.SetParent(parent);
		}

		public override rRect OpenParent(rVector3 pos)
		{
			base.OpenParent(pos);
			this._valueFont = Parent.Font.CreateFontText(true);
			_valueFont.Set(string.Format("{0}",this._value), GlobalPosition.x + NameSize.x, GlobalPosition.y, GlobalPosition.z, Parent.Color, true);
			return _valueFont.Bounds;
		}
	}

	/// <summary>
	/// The float version of the integer item, with a default step of 0.1.
	/// </summary>
	public class rFloatValue : rComponent
	{
		private rFontText _valueFont;
		private float _value;
		private float _min;
		private float _max;
		private float _step;

		public override object Value
		{
			get
			{
				return _value;
			}
			set
			{
				// Value must be a boxed float; a boxed double or int makes the cast throw.
				if (this._value != (float)value)
				{
					this._value = (float)value;
					// Wraps like the integer item: with min 0 and max 1, stepping up from 1 gives
					// 1.1, which becomes 0.
					if (_value < _min) { _value = _max; }
					if (_max < _value) { _value = _min; }
					this.OnChange();
					if (_valueFont != null)
					{
						this._valueFont.Set(string.Format("{0}", this._value), GlobalPosition.x + NameSize.x, GlobalPosition.y, GlobalPosition.z, Parent.Color, true);
					}
				}
			}
		}

		public override rVector2 Size
		{
			get
			{
				return new rVector2(_valueFont.Bounds.width, 0) + base.Size;
			}
		}

		public rFloatValue(string name, float min, float max, float step = 0.1f)
			: base(name)
		{
			this._value = min;
			this._min = min;
			this._max = max;
			this._step = step;
		}

		public override void Dispose()
		{
			base.Dispose();
			if (_valueFont != null)
			{
				this._valueFont.Dispose();
			}
			this._valueFont = null;
		}

		public override void Update(float delta)
		{
		}

		public override bool Controll(rIBasicInput input)
		{
			if (input.IsDecide())
			{
				OnAction();
				input.Use();
			}
			else if (input.IsLeft() || input.IsRight())
			{
				if (input.IsLeft())
				{
					Value = _value - _step;
				}
				else
				{
					Value = _value + _step;
				}
				input.Use();
			}
			return true;
		}

		protected override void RenderThis()
		{
			base.RenderThis();
			RenderText(_valueFont);
		}

		public override void SetParent(rWindow parent)
		{
			base.SetParent(parent);
		}

		public override rRect OpenParent(rVector3 pos)
		{
			base.OpenParent(pos);
			this._valueFont = Parent.Font.CreateFontText(true);
			_valueFont.Set(string.Format("{0}",this._value), GlobalPosition.x + NameSize.x, GlobalPosition.y, GlobalPosition.z, Parent.Color, true);
			return _valueFont.Bounds;
		}
	}
}
