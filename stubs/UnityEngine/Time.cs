// Stand-in for UnityEngine.Time: a stand-in clock that advances a fixed 1/30 s a frame (scaled by timeScale).
namespace UnityEngine
{
	public static class Time
	{
		static float s_timeScale = 1f;
		public static float time { get; private set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		internal static void BeginFrame()
		{
			frameCount++;
			unscaledDeltaTime = EngineLoop.FrameTime;
			realtimeSinceStartup += unscaledDeltaTime;
			deltaTime = unscaledDeltaTime * s_timeScale;
			time += deltaTime;
		}

		internal static void ResetClock()
		{
			time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = fixedTime = 0f;
			frameCount = 0;
			s_timeScale = 1f;
		}
	}
}
