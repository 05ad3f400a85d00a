// Stand-in for UnityEngine.Debug: logs go through EngineHost.Log; DrawLine draws nothing.
namespace UnityEngine
{
	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { EngineHost.Log(Text(message)); }
		public static void Log(object message, Object context) { Log(message); }
		/// <summary>
		/// Unity marks warnings and errors by log type, not by a text prefix.
		/// </summary>
		public static void LogWarning(object message) { EngineHost.Log("Warning: " + Text(message)); }
		public static void LogError(object message) { EngineHost.Log("Error: " + Text(message)); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}
}
