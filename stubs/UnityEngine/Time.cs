// Stand-in for UnityEngine.Time: game time advanced only by EngineHost.Frame, never by the wall clock.
namespace UnityEngine
{
	public static class Time
	{
		internal static double gameTime, realTime;

		public static float time { get { return (float)gameTime; } }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// Unlike Unity's wall-clock value, this grows by EngineHost.FrameTime each frame, ignoring
		/// timeScale.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)realTime; } }
		public static int frameCount { get; private set; }

		internal static void Reset()
		{
			gameTime = realTime = 0;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			deltaTime = 0;
		}

		internal static void BeginFrame()
		{
			deltaTime = EngineHost.FrameTime * timeScale;
			frameCount++;
		}

		internal static void EndFrame()
		{
			gameTime += deltaTime;
			realTime += EngineHost.FrameTime;
		}
	}
}
