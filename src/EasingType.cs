/*
 * Lists the easing curve kinds callers can choose from, and an internal generic contract whose in,
 * out and in-out methods map a progress value s to an eased result of type T.
 */
namespace Alvanix.rLib
{
	/// <summary>
	/// イージングタイプ
	/// </summary>
	public enum EasingType
	{
		Step,
		Linear,
		SineIn,
		SineOut,
		SineInOut,
		QuadraticIn,
		QuadraticOut,
		QuadraticInOut,
		CubicIn,
		CubicOut,
		CubicInOut,
		QuarticIn,
		QuarticOut,
		QuarticInOut,
		QuinticIn,
		QuinticOut,
		QuinticInOut,
		ExpoIn,
		ExpoOut,
		ExpoInOut,
		CircleIn,
		CircleOut,
		CircleInOut,
		UnderShoot,
		OverShoot,
		Bounce,
		FlipBoard,
	}

	internal interface rIEase<T>
	{
		T EaseIn(float s);
		T EaseOut(float s);
		T EaseInOut(float s);
	}
}
