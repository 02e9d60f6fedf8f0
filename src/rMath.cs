/*
 * Generic clamp, maximum and minimum over IComparable values. Max and Min read the first argument,
 * so they need at least one, and on ties the earlier value is kept.
 */
using System;

namespace Alvanix.rLib
{
	public static class rMath
	{
		public static T Clamp<T>(T v, T min, T max)
			where T : IComparable
		{
			if (v.CompareTo(min) < 0) return min;
			if (v.CompareTo(max) > 0) return max;
			return v;
		}

		public static T Max<T>(params T[] v)
			where T : IComparable
		{
			T ret = v[0];
			for (int i = 1; i < v.Length; i++)
			{
				if (ret.CompareTo(v[i]) < 0)
				{
					ret = v[i];
				}
			}
			return ret;
		}

		public static T Min<T>(params T[] v)
			where T : IComparable
		{
			T ret = v[0];
			for (int i = 1; i < v.Length; i++)
			{
				if (0 < ret.CompareTo(v[i]))
				{
					ret = v[i];
				}
			}
			return ret;
		}
	}
}
