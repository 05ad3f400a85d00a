// Stand-in for UnityEngine.Mathf: float math helpers as Unity defines them (Round is banker's, as in Unity).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI, Infinity = float.PositiveInfinity, Deg2Rad = PI / 180f, Rad2Deg = 180f / PI;
		public static readonly float Epsilon = float.Epsilon;

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int f) { return Math.Abs(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Acos(float f) { return (float)Math.Acos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		public static float MoveTowards(float c, float t, float d)
		{
			return Math.Abs(t - c) <= d ? t : c + Sign(t - c) * d;
		}

		public static float MoveTowardsAngle(float c, float t, float d)
		{
			float delta = DeltaAngle(c, t);
			return -d < delta && delta < d ? t : MoveTowards(c, c + delta, d);
		}

		/// <summary>
		/// Private here, while Unity's Mathf.DeltaAngle is public.
		/// </summary>
		static float DeltaAngle(float c, float t)
		{
			float d = (t - c) % 360f;
			if (d < 0f) d += 360f;
			return d > 180f ? d - 360f : d;
		}

		public static float SmoothDamp(float c, float t, ref float v, float s) { return SmoothDamp(c, t, ref v, s, Infinity, Time.deltaTime); }

		// Critically damped spring toward t, never overshooting it (the usual game-gems form).
		internal static float SmoothDamp(float c, float t, ref float v, float s, float maxSpeed, float dt)
		{
			s = Max(0.0001f, s);
			float omega = 2f / s, x = omega * dt, exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float maxChange = maxSpeed * s, change = Clamp(c - t, -maxChange, maxChange), goal = t;
			t = c - change;
			float temp = (v + omega * change) * dt;
			v = (v - omega * temp) * exp;
			float result = t + (change + temp) * exp;
			if (goal - c > 0f == result > goal)
			{
				result = goal;
				// With a zero time step this sets velocity to 0, where Unity's SmoothDamp divides
				// by zero and gives NaN.
				v = dt > 0f ? (result - goal) / dt : 0f;
			}
			return result;
		}
	}
}
