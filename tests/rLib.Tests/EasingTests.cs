/*
 * Checks rEasing: the static Ease for every curve at one sample ratio, and the instance cycle of
 * Set, Start, Add and Stop, with chaining, looping and blending by acceleration. An instance is
 * given a duration, a start value, an end value and optionally a loop count. It is then started
 * and advanced by Add with elapsed time, which returns true while it is still running. Time left
 * over at the end of one easing carries into the next one in its chain or into the next loop.
 */
using System;
using Alvanix.rLib;
using Xunit;

namespace rLib.Tests
{
	public class EasingTests
	{
		/// <summary>
		/// Each row holds a curve, a sample ratio and the expected eased fraction of the way from
		/// start to end. For example, UnderShoot at 0.5 is negative, so the value dips below the
		/// start, and FlipBoard's 0.234375 is 1 minus Bounce's 0.765625.
		/// </summary>
		public static readonly object[][] Curves =
		{
			new object[] { EasingType.Step, 0.49f, 0f }, new object[] { EasingType.Linear, 0.5f, 0.5f },
			new object[] { EasingType.SineIn, 0.5f, 0.29289f }, new object[] { EasingType.SineOut, 0.5f, 0.70711f },
			new object[] { EasingType.SineInOut, 0.25f, 0.14645f }, new object[] { EasingType.QuadraticIn, 0.5f, 0.25f },
			new object[] { EasingType.QuadraticOut, 0.5f, 0.75f }, new object[] { EasingType.QuadraticInOut, 0.25f, 0.125f },
			new object[] { EasingType.CubicIn, 0.5f, 0.125f }, new object[] { EasingType.CubicOut, 0.5f, 0.875f },
			new object[] { EasingType.CubicInOut, 0.75f, 0.9375f }, new object[] { EasingType.QuarticIn, 0.5f, 0.0625f },
			new object[] { EasingType.QuarticOut, 0.5f, 0.9375f }, new object[] { EasingType.QuarticInOut, 0.25f, 0.03125f },
			new object[] { EasingType.QuinticIn, 0.5f, 0.03125f }, new object[] { EasingType.QuinticOut, 0.5f, 0.96875f },
			new object[] { EasingType.QuinticInOut, 0.75f, 0.984375f }, new object[] { EasingType.ExpoIn, 0.5f, 0.03125f },
			new object[] { EasingType.ExpoOut, 0.5f, 0.96875f }, new object[] { EasingType.ExpoInOut, 0.25f, 0.015625f },
			new object[] { EasingType.CircleIn, 0.5f, 0.13397f }, new object[] { EasingType.CircleOut, 0.5f, 0.86603f },
			new object[] { EasingType.CircleInOut, 0.25f, 0.06699f }, new object[] { EasingType.UnderShoot, 0.5f, -0.08769f },
			new object[] { EasingType.OverShoot, 0.5f, 1.08769f }, new object[] { EasingType.Bounce, 0.5f, 0.765625f },
			new object[] { EasingType.FlipBoard, 0.5f, 0.234375f },
		};

		[Theory]
		[MemberData(nameof(Curves))]
		public void EveryCurveStartsAtFromReachesItsValueAndEndsAtTo(EasingType type, float ratio, float expected)
		{
			// The sample is checked on a 10-to-20 range: SineIn at 0.5 must land within 0.001 of
			// 10 + 10 × 0.29289 = 12.9289.
			Assert.InRange(rEasing.Ease(type, 10, 20, ratio), 10 + 10 * expected - 0.001f, 10 + 10 * expected + 0.001f);
			Assert.Equal(10, rEasing.Ease(type, 10, 20, 0), 3);
			Assert.Equal(20, rEasing.Ease(type, 10, 20, 1), 3);
		}

		[Fact]
		public void SetStartAddAndStopRunOneEasing()
		{
			var ease = new rEasing(EasingType.Linear);
			// Set takes the duration, then the start and end values: 2 seconds from 10 to 20.
			ease.Set(2, 10, 20);
			ease.Start();
			float value;
			// Half a second of two gives ratio 0.25 and value 12.5; Add returns true while the
			// easing is still running.
			Assert.True(ease.Add(0.5f, out value));
			Assert.Equal(12.5f, value);
			Assert.Equal(0.25f, ease.TimeRatio);
			// Setting Time moves the easing directly: 1 of 2 seconds gives 15.
			ease.Time = 1;
			Assert.Equal(15, ease.Current);
			// Stop jumps to the end value, and any Add after it returns false.
			ease.Stop();
			Assert.False(ease.IsExecuting);
			Assert.Equal(20, ease.Current);
			Assert.False(ease.Add(1));
		}

		[Fact]
		public void ChainedEasingsCarryOverflowTimeIntoTheNext()
		{
			var first = new rEasing(EasingType.Linear);
			first.Set(1, 0, 10);
			var second = new rEasing(EasingType.QuadraticIn);
			second.Set(1, 10, 20);
			first.AddEasing(second);
			first.Start();
			// 1.5 seconds finishes the first easing's one second and carries 0.5 into the second:
			// QuadraticIn at 0.5 gives 10 + 10 × 0.25 = 12.5.
			Assert.True(first.Add(1.5f));
			Assert.Equal(12.5f, first.Current);
			// Reaching the end of the chain returns false and leaves Time at the whole chain's 2
			// seconds.
			Assert.False(first.Add(0.5f));
			Assert.Equal(20, first.Current);
			Assert.Equal(2, first.Time);

			var a = new rEasing(EasingType.Linear);
			a.Set(1, 0, 10);
			var b = new rEasing(EasingType.QuadraticIn);
			b.Set(2, 10, 30);
			var c = new rEasing(EasingType.Linear);
			c.Set(1, 30, 40);
			a.AddEasing(b);
			a.AddEasing(c);
			a.Start();
			a.Add(0.5f);
			a.Add(0.75f);
			// 3.25 seconds in all: a takes 1, b takes 2, and c is 0.25 into its one second, giving
			// 30 + 10 × 0.25 = 32.5; c runs after b, so AddEasing keeps call order.
			Assert.True(a.Add(2));
			Assert.Equal(32.5f, a.Current, 3);
		}

		[Fact]
		public void LoopsRepeatTheirCountOrForever()
		{
			var twice = new rEasing(EasingType.Linear);
			// The fourth argument is the loop count: 1.5 seconds is halfway through the second
			// pass, so 5.
			twice.Set(1, 0, 10, 2);
			twice.Start();
			Assert.True(twice.Add(1.5f));
			Assert.Equal(5, twice.Current);
			Assert.False(twice.Add(0.5f));
			Assert.Equal(10, twice.Current);

			var thrice = new rEasing(EasingType.Linear);
			thrice.Set(1, 0, 10, 3);
			thrice.Start();
			Assert.True(thrice.Add(2.5f));
			// Time keeps counting across passes: after 2.5 seconds it reads 2.5, not 0.5.
			Assert.Equal(2.5f, thrice.Time);
			Assert.Equal(5, thrice.Current);

			var forever = new rEasing(EasingType.Linear);
			// A count of -1 loops without end: 10.25 seconds leaves 0.25 of a pass, so 2.5.
			forever.Set(1, 0, 10, -1);
			forever.Start();
			Assert.True(forever.Add(10.25f));
			Assert.Equal(2.5f, forever.Current, 3);
		}

		[Fact]
		public void StaticEaseBlendsByAccelerationAndSwitchesCurvesAtHalf()
		{
			// The last argument blends by acceleration. 0 gives the linear 5, 1 gives the full
			// QuadraticIn 2.5, and -1 gives 7.5. 0.5 lands halfway between linear and the curve at
			// 3.75, which becomes 13.75 when the range starts at 10.
			Assert.Equal(5f, rEasing.Ease(EasingType.QuadraticIn, 0, 10, 0.5f, 0));
			Assert.Equal(2.5f, rEasing.Ease(EasingType.QuadraticIn, 0, 10, 0.5f, 1));
			Assert.Equal(7.5f, rEasing.Ease(EasingType.QuadraticIn, 0, 10, 0.5f, -1));
			Assert.Equal(3.75f, rEasing.Ease(EasingType.QuadraticIn, 0, 10, 0.5f, 0.5f));
			Assert.Equal(13.75f, rEasing.Ease(EasingType.QuadraticIn, 10, 20, 0.5f, 0.5f));
			// EaseInOut runs the first curve over the first half of the range and the second curve
			// over the other half. At 0.25 that is QuadraticIn at 0.5 on 0 to 5, giving 1.25; at
			// 0.75 it is QuadraticOut at 0.5 on 5 to 10, giving 8.75.
			Assert.Equal(1.25f, rEasing.EaseInOut(EasingType.QuadraticIn, EasingType.QuadraticOut, 0, 10, 0.25f));
			Assert.Equal(5f, rEasing.EaseInOut(EasingType.QuadraticIn, EasingType.QuadraticOut, 0, 10, 0.5f));
			Assert.Equal(8.75f, rEasing.EaseInOut(EasingType.QuadraticIn, EasingType.QuadraticOut, 0, 10, 0.75f));
		}
	}
}
