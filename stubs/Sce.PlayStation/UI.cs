// Stand-in for the PlayStation Mobile SDK runtime (Sce.PlayStation.HighLevel.UI): the interpolators
// rEasing computes its curves through, written from their names.
using System;

namespace Sce.PlayStation.HighLevel.UI
{
	public static class AnimationUtility
	{
		private const float Back = 1.70158f;

		public static float EaseInExpoInterpolator(float from, float to, float ratio)
		{
			return Lerp(from, to, ratio <= 0 ? 0 : (float)Math.Pow(2, 10 * (ratio - 1)));
		}

		public static float EaseOutExpoInterpolator(float from, float to, float ratio)
		{
			return Lerp(from, to, ratio >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * ratio));
		}

		public static float EaseInOutExpoInterpolator(float from, float to, float ratio)
		{
			return ratio < 0.5f ? EaseInExpoInterpolator(from, (from + to) / 2, ratio * 2)
			                    : EaseOutExpoInterpolator((from + to) / 2, to, ratio * 2 - 1);
		}

		public static float EaseInCircInterpolator(float from, float to, float ratio)
		{
			return Lerp(from, to, 1 - (float)Math.Sqrt(1 - ratio * ratio));
		}

		public static float EaseOutCircInterpolator(float from, float to, float ratio)
		{
			return Lerp(from, to, (float)Math.Sqrt(1 - (ratio - 1) * (ratio - 1)));
		}

		public static float EaseInOutCircInterpolator(float from, float to, float ratio)
		{
			return ratio < 0.5f ? EaseInCircInterpolator(from, (from + to) / 2, ratio * 2)
			                    : EaseOutCircInterpolator((from + to) / 2, to, ratio * 2 - 1);
		}

		/// <summary>Pulls back below from before heading to to.</summary>
		public static float UndershootInterpolator(float from, float to, float ratio)
		{
			return Lerp(from, to, (Back + 1) * ratio * ratio * ratio - Back * ratio * ratio);
		}

		/// <summary>Runs past to and settles back on it.</summary>
		public static float OvershootInterpolator(float from, float to, float ratio)
		{
			float s = ratio - 1;
			return Lerp(from, to, 1 + (Back + 1) * s * s * s + Back * s * s);
		}

		/// <summary>Reaches to and bounces on it three times, each lower.</summary>
		public static float BounceInterpolator(float from, float to, float ratio)
		{
			return Lerp(from, to, Bounce(ratio));
		}

		/// <summary>The bounce flipped in time: the bounces come first, leaving from.</summary>
		public static float FlipBounceInterpolator(float from, float to, float ratio)
		{
			return Lerp(from, to, 1 - Bounce(1 - ratio));
		}

		private static float Bounce(float r)
		{
			const float n = 7.5625f, d = 2.75f;
			if (r < 1 / d) return n * r * r;
			if (r < 2 / d) { r -= 1.5f / d; return n * r * r + 0.75f; }
			if (r < 2.5 / d) { r -= 2.25f / d; return n * r * r + 0.9375f; }
			r -= 2.625f / d;
			return n * r * r + 0.984375f;
		}

		private static float Lerp(float from, float to, float t)
		{
			return from + (to - from) * t;
		}
	}
}
