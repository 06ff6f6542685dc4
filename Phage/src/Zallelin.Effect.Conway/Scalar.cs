/*
 * Float helpers for clamping and for easing between values, including angles.
 */
using System;

namespace Zallelin.Effect.Conway
{
	public static class Scalar
	{
		public static float Clamp(float value, float min, float max)
		{
			return Math.Max(min, Math.Min(max, value));
		}

		public static float CosLerp(float a, float b, float amount)
		{
			// Half-cosine easing: amount 0.25 gives the weight (1-cos(pi/4))/2, about 0.146.
			return ZallelinMath.Lerp(a, b, (1 - (float)Math.Cos(Math.PI * amount)) / 2);
		}

		public static float AngleLerp(float a, float b, float amount)
		{
			// Wraps b-a into [-Tau/2, Tau/2) so the turn takes the short way: for a=3 and b=-3,
			// the -6 becomes about 0.283.
			float difference = ((b - a) % ZallelinMath.Tau + 1.5f * ZallelinMath.Tau) % ZallelinMath.Tau - ZallelinMath.Tau / 2;
			return a + difference * amount;
		}
	}
}
