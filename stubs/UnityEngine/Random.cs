// Stand-in for UnityEngine.Random: seedable random numbers (EngineHost.Reset reseeds it with 0).
using System;

namespace UnityEngine
{
	public static class Random
	{
		/// <summary>
		/// Starts from seed 0, so every run gives the same numbers, unlike Unity, which seeds its
		/// generator differently on each start.
		/// </summary>
		static System.Random rng = new System.Random(0);

		internal static void Reseed(int seed) { rng = new System.Random(seed); }

		public static float value { get { return (float)rng.NextDouble(); } }

		// Max is exclusive.
		public static int Range(int min, int max) { return max > min ? min + rng.Next(max - min) : min; }

		// Max is inclusive.
		public static float Range(float min, float max) { return min + (max - min) * (float)(rng.Next(0x1000001) / (double)0x1000000); }

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
				return v;
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				Vector2 v;
				do v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
				return v;
			}
		}

		// Uniformly spread rotation.
		public static Quaternion rotation
		{
			get
			{
				double u1 = rng.NextDouble(), u2 = rng.NextDouble() * 2 * Math.PI, u3 = rng.NextDouble() * 2 * Math.PI;
				float a = (float)Math.Sqrt(1 - u1), b = (float)Math.Sqrt(u1);
				return new Quaternion(a * (float)Math.Sin(u2), a * (float)Math.Cos(u2), b * (float)Math.Sin(u3), b * (float)Math.Cos(u3));
			}
		}
	}
}
