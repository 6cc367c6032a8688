// Stand-in for UnityEngine.Time: a stand-in clock that advances a fixed 1/30 s a frame (scaled by timeScale), and as much as the device lies unused (Pass).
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

		// Stand-in only: the seconds the device has run since the process began, by frames and waits, never set back (the game server's stand-in keeps its clock by it).
		public static double deviceTime { get { lock (s_lock) return s_deviceTime; } }
		static readonly object s_lock = new object();
		static double s_deviceTime;

		// Stand-in only: the time given passes at once, as when the device lies unused (the clocks move, no frame runs).
		public static void Pass(float seconds)
		{
			time += seconds * s_timeScale;
			fixedTime += seconds * s_timeScale;
			realtimeSinceStartup += seconds;
			lock (s_lock) s_deviceTime += seconds;
		}

		internal static void BeginFrame()
		{
			frameCount++;
			unscaledDeltaTime = EngineLoop.FrameTime;
			realtimeSinceStartup += unscaledDeltaTime;
			lock (s_lock) s_deviceTime += unscaledDeltaTime;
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
