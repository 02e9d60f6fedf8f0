/*
 * Base for named debug-menu components drawn as render stages. A parent window attaches a
 * component through SetParent. OpenParent then places it, fires InitEv and builds its name text
 * from the parent's font and color. Positions are relative to the parent, and GlobalPosition adds
 * them up the parent chain so text lands in screen space. Subclasses supply Update and Controll
 * and may override Size, Value and Find, and CloseParent disposes the component.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core.Graphics;
using System.Diagnostics;

namespace Alvanix.rLib.Debug
{
	public abstract class rComponent : rRenderStage, System.IDisposable
	{
		public abstract void Update(float delta);
		public abstract bool Controll(rIBasicInput input);

        public string Name {get; protected set;}
        public virtual object Value {get; set;}

        public event Action <rComponent> InitEv;

        public event Action <rComponent> ActionEv;

        public event Action <rComponent> ChangeEv;

        protected rFontText _nameFont;

        public rVector3 Position {get; protected set;}
        /// <summary>
        /// Defaults to the size of the name text; subclasses that draw more than their name
        /// override this.
        /// </summary>
        public virtual rVector2 Size {
            get
            {
                return NameSize;
            }
        }

        public rVector2 NameSize
        {
            get
            {
                // Before OpenParent or after Dispose there is no name text, so the size is zero.
                if (_nameFont == null)
                {
                    return rVector2.Zero;
                }
                var bounds = _nameFont.Bounds;
                return new rVector2(bounds.width, bounds.Height);
            }
        }

        public rWindow Parent{get; protected set;}

        /// <summary>
        /// The stage is registered under the name prefixed with rComponent:, while Name keeps the
        /// bare name that Find compares against.
        /// </summary>
        public rComponent(string name) :
            base("rComponent:" + name)
        {
            Name = name;
        }

        public override void Dispose()
        {
            if (_nameFont != null)
            {
                _nameFont.Dispose();
            }
            _nameFont = null;
            
            base.Dispose();
        }

        public virtual void SetParent(rWindow parent)
        {
            Parent = parent;
        }
		public virtual rComponent Find(string name)
		{
			if (name == Name)
			{
				return this;
			}
			return null;
		}

        public void RemoveFromParent()
        {
            if (Parent != null)
            {
                Parent.Remove(this);
            }
        }
        
        /// <summary>
        /// Parent must be set through SetParent first, since the name text is built from
        /// Parent.Font and Parent.Color; InitEv fires after the position is stored but before the
        /// text exists.
        /// </summary>
        public virtual rRect OpenParent(rVector3 pos)
        {
            Position = pos;
            
            // Writes the position into the translation entries of the stage matrix inherited from
            // rRenderStage.
            Matrix.M41 = pos.x;
            Matrix.M42 = pos.y;
            Matrix.M43 = pos.z;

            OnInit();

            _nameFont = Parent.Font.CreateFontText(true);
            // The trailing full-width space widens the bounds returned to the caller.
            _nameFont.Set(string.Format("{0}　", Name), GlobalPosition.x, GlobalPosition.y, GlobalPosition.z, Parent.Color, true);

            return _nameFont.Bounds;
        }

        protected override void RenderThis()
        {
            RenderText(_nameFont);
        }

        /// <summary>
        /// Draws a text placed at GlobalPosition, taking back off the stage matrix that this
        /// component and its parents pushed.
        /// </summary>
        protected void RenderText(rFontText text)
        {
            rVector3 at = GlobalPosition;
            rMatrix4 matrix = rGraphics.I.Matrix * rMatrix4.Translation(-at.x, -at.y, -at.z);
            // The push and pop pair leaves the graphics matrix as it was for later stages.
            rGraphics.I.PushMatrix(ref matrix);
            text.Render();
            rGraphics.I.PopMatrix();
        }

        public virtual void CloseParent()
        {
            Dispose();
        }

        protected bool OnInit()
        {
            if (InitEv != null)
            {
                InitEv.Invoke(this);
            }
            
            return true;
        }

        protected bool OnAction()
        {
            if (ActionEv != null)
            {
                ActionEv.Invoke(this);
            }
            
            return true;
        }
        
        protected bool OnChange()
        {
            if (ChangeEv != null)
            {
                ChangeEv.Invoke(this);
            }
            return true;
        }

        protected rVector3 GlobalPosition
        {
            get
            {
                if (Parent != null)
                {
                    return Position + Parent.GlobalPosition;
                }
                else
                {
                    return Position;
                }
            }
        }
	}
}
