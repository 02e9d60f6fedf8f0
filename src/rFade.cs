/*
 * A rectangle overlay that eases its alpha between 0 and 1 and draws itself as a filled rectangle
 * in one color. FadeOut and FadeIn clear the Idle flag and start the easing. Update then advances
 * the easing each frame until it finishes and sets Idle again. Render draws whenever the current
 * alpha is above zero.
 */
using System;
using Sce.PlayStation.Core.Graphics;

namespace Alvanix.rLib
{
    public class rFade : rIFade
    {
        public float Depth { get; set; }

        /// <summary>
        /// Busy means the Idle bit is clear; when a fade ends, Idle is added to the direction bit,
        /// so IsFadeIn or IsFadeOut still reports the last direction.
        /// </summary>
        public bool IsBusy { get { return ((State.Idle & this._state) == 0); } }
        public bool IsFadeIn { get { return (State.FadeIn & this._state) != 0; } }
        public bool IsFadeOut { get { return (State.FadeOut & this._state) != 0; } }

        public rVector4 Color { get; set; }
        private rRect _rect;
        [Flags]
        enum State
        {
            Idle = 1,
            FadeIn = 2,
            FadeOut = 4,
        }

        /// <summary>
        /// Starts idle with the fade-in bit set, so IsFadeIn is true before any fade has run.
        /// </summary>
        private State _state = State.Idle | State.FadeIn;

        private rEasing _ease = new rEasing();

        public  rFade(float left, float top, float width, float height, rVector4 color)
            : this(new rRect(left, top, width, height), color)
        {
        }

        public rFade(rRect rect, rVector4 color)
        {
            this._rect = rect;
            this.Color = color;
			_ease.SetEaseType(EasingType.Linear);
        }

        ~rFade()
        {
            Dispose();
        }

        public void Dispose()
        {
        }

        public void Update(float delta)
        {
            if ((this._state & State.Idle) != 0)
            {
                return;
            }
            // When Add returns false the easing is finished, and the fade becomes idle.
            if (this._ease.Add(delta) == false )
            {
                this._state |= State.Idle;
            }
        }

        public void Render()
        {
            float a = this._ease.Current;
            if (0 < a)
            {
                rVector4 color = Color;
                color.A = a;

                // Alpha blending and depth testing are switched on for the fill and then put back,
                // so later drawing keeps its settings.
                bool prevAlphaBlend = rGraphics.I.AlphaBlend;
				bool prevDepthTest = rGraphics.I.DepthTest;
				rGraphics.I.AlphaBlend = true;
				rGraphics.I.DepthTest = true;
				rGraphicsUtil2D.FillRect(_rect.x, _rect.y, Depth, _rect.width, _rect.height, color);
				rGraphics.I.AlphaBlend = prevAlphaBlend;
				rGraphics.I.DepthTest = prevDepthTest;
			}
        }

        public bool FadeOut(float time)
        {
            this._state = State.FadeOut;
            this._ease.Set(time, 0f, 1f);
            return true;
        }

        public bool FadeIn(float time)
        {
            this._state = State.FadeIn;
            this._ease.Set(time, 1f, 0f);
            return true;
        }
    }

	public class rFadeWipe
	{
		public rFadeWipe()
		{
		}
	}
}
