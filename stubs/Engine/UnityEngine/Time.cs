// Stand-in for UnityEngine.Time (Unity 4.x): frame time advanced by EngineRuntime.Step, scaled by timeScale.
namespace UnityEngine
{
	public sealed class Time
	{
		static float scaledTime, delta, unscaled, scale = 1f;
		static int frames;

		public static float time { get { return scaledTime; } }
		public static float deltaTime { get { return delta; } }
		public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
		/// <summary>
		/// Advances only per stepped frame; Unity's reads the real clock each call.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaled; } }
		public static int frameCount { get { return frames; } }

		internal static void Advance(float realDelta)
		{
			frames++;
			unscaled += realDelta;
			delta = realDelta * scale;
			scaledTime += delta;
		}

		internal static void Reset()
		{
			scaledTime = delta = unscaled = 0f;
			scale = 1f;
			frames = 0;
		}
	}
}
