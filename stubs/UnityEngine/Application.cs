// Stand-in for UnityEngine.Application (an Android player: level loading by index, async loading that holds
// at 0.9 until activation is allowed, OpenURL/Quit only log) with AsyncOperation and SystemLanguage.
using System.IO;

namespace UnityEngine
{
	public enum SystemLanguage { Arabic, English }

	public class AsyncOperation : YieldInstruction
	{
		internal int level, steps;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public static class Application
	{
		static int pendingLevel = -1;
		static AsyncOperation pendingAsync;

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static SystemLanguage systemLanguage { get { return EngineHost.SystemLanguage; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string persistentDataPath { get { return Path.Combine(Path.GetTempPath(), "UnityPersistentData"); } }
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";

		public static void LoadLevel(int index) { pendingLevel = index; }

		public static AsyncOperation LoadLevelAsync(int index)
		{
			return pendingAsync = new AsyncOperation { level = index };
		}

		public static void OpenURL(string url) { EngineHost.Log("OpenURL: " + url); }

		public static void Quit() { EngineHost.Log("Application.Quit"); }

		internal static void Reset()
		{
			pendingLevel = -1;
			pendingAsync = null;
			loadedLevel = 0;
			loadedLevelName = "";
			targetFrameRate = -1;
		}

		/// At the start of a frame: advances an async load and applies a pending level load.
		internal static void Step()
		{
			var op = pendingAsync;
			if (op != null)
			{
				if (op.progress >= 0.9f && op.allowSceneActivation)
				{
					pendingAsync = null;
					EngineHost.LoadScene(op.level);
					op.progress = 1f;
					op.isDone = true;
				}
				else if (op.progress < 0.9f)
					op.progress = ++op.steps >= 3 ? 0.9f : op.steps * 0.3f;
			}
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				EngineHost.LoadScene(level);
			}
		}
	}
}
