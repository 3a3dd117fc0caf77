// Stand-in for UnityEngine.Mathf and UnityEngine.Random (Unity 4.x).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		internal static float Clamp01(float value) { return value < 0f ? 0f : value > 1f ? 1f : value; }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		// Max is exclusive for ints, inclusive for floats, as in Unity.
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}
}
