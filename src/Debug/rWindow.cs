/*
 * A debug menu window that holds child items, lays them out in a column when opened and routes
 * input to the focused one. A window added to another window takes its font, input and colors from
 * that parent. While closed, it sits in the parent's list like any other item and opens on decide.
 * Opening moves a nested window to a fixed offset and places each child below the previous one,
 * using the height its OpenParent returns. Closing hides the children and puts the window back
 * where it was; up and down move focus with wrap-around, and cancel closes.
 */
using System;
using System.Collections.Generic;

namespace Alvanix.rLib.Debug
{
	public class rWindow : rComponent
	{
		/// <summary>
		/// Padding used around the content and between children.
		/// </summary>
		private readonly rVector2 Span = new rVector2(5, 5);
		private List<rComponent> _components = new List<rComponent>();
		/// <summary>
		/// Position saved by Open for a nested window so that Close can restore it.
		/// </summary>
		private rVector3 _tempPos;

		public rFont Font { get; private set; }
		public rIBasicInput Input { get; private set; }

		public rVector4 Color { get; set; }
		public rVector4 WindowColor { get; set; }
		public bool IsOpen { get; protected set; }

		public override rVector2 Size
		{
			get { return GetSize(); }
		}

		public rComponent Focus { get; protected set; }

		/// <summary>
		/// Shared buffer for the background, outline and focus highlight; its vertices span the
		/// unit square.
		/// </summary>
		private rVerticesBuffer<rVerticesP3C> _windowBuffer = new rVerticesBuffer<rVerticesP3C>();
		private rVerticesP3C _windowVertex = new rVerticesP3C();

		public rWindow(string name)
			: base(name)
		{
			this._windowVertex.Create(5);
			// The fifth vertex repeats the first so the line strip closes the outline, while the
			// triangle fans draw only the first four.
			this._windowVertex.Pos = new rVector3[] { new rVector3(0, 0, 0), new rVector3(1, 0, 0), new rVector3(1, 1, 0), new rVector3(0, 1, 0), new rVector3(0, 0, 0) };
			this._windowBuffer.BindPos(this._windowVertex);

			// A new window starts closed and hidden.
			this.Close();
		}

		public override void Dispose()
		{
			base.Dispose();

			foreach (rComponent cm in this._components)
			{
				cm.Dispose();
			}
			this.IsOpen = false;
		}

		/// <summary>
		/// Sets the shared font, input and colors; the first four vertex colors take the window
		/// color, which the background fan uses.
		/// </summary>
		public void SetRootInfo(rFont font, rIBasicInput input, rVector4 windowColor, rVector4 textColor)
		{
			this.Font = font;
			this.Input = input;
			this.Color = textColor;
			this.WindowColor = windowColor;
			this._windowVertex.Color[0] = this._windowVertex.Color[1] = this._windowVertex.Color[2] = this._windowVertex.Color[3] = windowColor;
			this._windowBuffer.BindColor(this._windowVertex);
		}

		public void Open()
		{
			IsOpen = true;
			IsVisible = true;
			if (Parent != null)
			{
				// Only a nested window moves: its old position is saved, and it is placed at twice
				// the padding, (10, 10), keeping its z.
				this._tempPos = this.Position;
				this.SetPosition(new rVector3(this.Span * 2, this.Position.z));
			}
			// Children start inside the padding at z 1, and each returned height moves the next
			// child down: heights 12 and 14 put three children at y 5, 17 and 31.
			rVector3 childPos = new rVector3(this.Span.x, this.Span.y, 1);
			foreach (rComponent cm in _components)
			{
				cm.IsVisible = true;
				childPos.y += cm.OpenParent(childPos).Height;
			}
		}

		public void Close()
		{
			IsOpen = false;
			IsVisible = false;
			foreach (rComponent cm in _components)
			{
				cm.IsVisible = false;
				cm.CloseParent();
			}
			if (this.Parent != null)
			{
				this.SetPosition(this._tempPos);
			}
		}

		/// <summary>
		/// The first child added becomes the focus, later additions leave focus alone, and the
		/// method always returns true.
		/// </summary>
		public bool Add(rComponent cm)
		{
			cm.SetParent(this);
			this._components.Add(cm);
			if (this.Focus == null)
			{
				this.Focus = cm;
			}
			return true;
		}

		public bool Insert(int idx, rComponent cm)
		{
			cm.SetParent(this);
			this._components.Insert(idx, cm);
			if (this.Focus == null)
			{
				this.Focus = cm;
			}
			return true;
		}

		public bool Remove(rComponent cm)
		{
			this._components.Remove(cm);
			return true;
		}

		/// <summary>
		/// Asks the base first, then each child in order, returning the first match.
		/// </summary>
		public override rComponent Find(string name)
		{
			rComponent ret = base.Find(name);
			if (ret != null) { return ret; }
			foreach (rComponent c in _components)
			{
				ret = c.Find(name);
				if (ret != null)
				{
					return ret;
				}
			}
			return null;
		}

		/// <summary>
		/// Writes the position into the M41 to M43 entries of Matrix as well as into Position.
		/// </summary>
		public void SetPosition(rVector3 pos)
		{
			base.Position = pos;
			this.Matrix.M41 = pos.x;
			this.Matrix.M42 = pos.y;
			this.Matrix.M43 = pos.z;

		}

		/// <summary>
		/// Closed, the window reports the base size. Open, width is the widest child plus padding
		/// on both sides, and height sums the child heights with padding between and around them:
		/// children 40 by 10 and 60 by 12 give 70 by 37.
		/// </summary>
		public rVector2 GetSize()
		{
			if (!IsOpen) { return base.Size; }
			float x = 0, y = 0;
			foreach (rComponent cm in _components)
			{
				rVector2 size = cm.Size;
				if (x < size.x)
				{
					x = size.x;
				}
				// Span goes between children, not after the last one.
				y += size.y + (cm != _components[0] ? this.Span.y : 0);
			}
			return new rVector2(x + Span.x * 2, y + Span.y * 2);
		}

		public override void Update(float delta)
		{
			if (IsOpen)
			{
				foreach (rComponent cm in _components)
				{
					cm.Update(delta);
				}
			}
		}

		/// <summary>
		/// The focused child sees the input first and its result is returned; the window then
		/// checks up, down and cancel itself.
		/// </summary>
		public override bool Controll(rIBasicInput input)
		{
			bool ret = true;
			if (IsOpen)
			{
				if (Focus != null)
				{
					ret = Focus.Controll(input);
				}
				if (input.IsUp())
				{
					// IndexOf returns -1 when Focus is not in the list, so up then lands on the
					// last child and down on the first; with no children focus stays as it is.
					int idx = _components.IndexOf(Focus) - 1;
					if (idx < 0) { idx = _components.Count - 1; }
					if (0 <= idx) { Focus = _components[idx]; }
					input.Use();
				}
				else if (input.IsDown())
				{
					int idx = _components.IndexOf(Focus) + 1;
					if (_components.Count <= idx) { idx = 0; }
					if (idx < _components.Count) { Focus = _components[idx]; }
					input.Use();
				}
				else if (input.IsCancel())
				{
					if (IsOpen)
					{
						Close();
					}
					input.Use();
				}
			}
			else 
			{
				// Closed, the window behaves like an item in its parent: decide runs its action
				// and then opens it.
				if (input.IsDecide())
				{
					OnAction();
					if (!IsOpen)
					{
						Open();
					}
					input.Use();
				}
			}
			return ret;
		}
		/// <summary>
		/// Open, it draws the background, a white outline, a highlight behind the focused child in
		/// a lighter window color, then the children, and afterwards restores the previous alpha
		/// blend setting.
		/// </summary>
		protected override void RenderThis()
		{
			if (IsOpen)
			{
				bool prevAlphaBlend = rGraphics.I.AlphaBlend;
				rGraphics.I.AlphaBlend = true;
				rVector2 size = GetSize();
				rGraphics.I.VertexColorShader.Set();
				rGraphics.I.VertexColorShader.SetParameter(0, 0, 0, 0.3f, size.x, size.y);
				this._windowBuffer.Draw(rDrawMode.TriangleFan, 4);

				rGraphics.I.SimpleColorShader.Set();
				rGraphics.I.SimpleColorShader.SetParameter(0, 0, 0, 0.5f, size.x + 1, size.y + 1);
				rGraphics.I.SimpleColorShader.SetParameter(1, ref rColors.White);
				this._windowBuffer.Draw(rDrawMode.LineStrip);

				if (Focus != null)
				{
					rGraphics.I.SimpleColorShader.Set();
					rGraphics.I.SimpleColorShader.SetParameter(0, Focus.Position.x, Focus.Position.y, 0.8f, Focus.Size.x, Focus.Size.y);
					rVector4 color = this.WindowColor;
					color += 0.3f;
					color.A = 0.5f;
					rGraphics.I.SimpleColorShader.SetParameter(1, ref color);
					this._windowBuffer.Draw(rDrawMode.TriangleFan, 4);
				}

				foreach (rComponent cm in _components)
				{
					cm.Render();
				}
				rGraphics.I.AlphaBlend = prevAlphaBlend;
			}
			else
			{
				// A closed window shows its own label in its parent.
				base.RenderThis();
			}
		}

		/// <summary>
		/// A nested window copies the root settings from its parent when added, so the parent needs
		/// SetRootInfo applied before children are added.
		/// </summary>
		public override void SetParent(rWindow parent)
		{
			base.SetParent(parent);
			this.SetRootInfo(parent.Font, parent.Input , parent.WindowColor, parent.Color);
		}
	}
}
