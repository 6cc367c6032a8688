// Stand-in for UnityEngine.Random: a seedable generator with the engine's ranges (int max exclusive, float max inclusive).
using System;
namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed = Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		public static int seed
		{
			get { return s_Seed; }
			set { s_Seed = value; s_Rng = new System.Random(value); }
		}
		// 0..1, both ends included
		public static float value { get { return (float)(s_Rng.Next(0, 16777217) / 16777216.0); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max)
		{
			if (min >= max) return min;
			return min + (int)(s_Rng.NextDouble() * ((long)max - min));
		}
		// a uniform point in the ball of radius 1
		public static Vector3 insideUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
				return new Vector3(r * (float)Math.Cos(a), r * (float)Math.Sin(a), z) * (float)Math.Pow(value, 1.0 / 3.0);
			}
		}
	}
}
