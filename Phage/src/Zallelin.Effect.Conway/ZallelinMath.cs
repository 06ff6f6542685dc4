/*
 * Tau (one full turn in radians) and linear interpolation, which is not clamped outside amounts 0
 * to 1.
 */
using System;

namespace Zallelin.Effect.Conway
{
	public static class ZallelinMath
	{
		public const float Tau = (float)(2 * Math.PI);

		public static float Lerp(float a, float b, float amount)
		{
			return a + (b - a) * amount;
		}
	}
}
