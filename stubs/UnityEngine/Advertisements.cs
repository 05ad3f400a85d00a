// Stand-in for the Unity Ads 1.x package (namespace UnityEngine.Advertisements): supported, ready once
// initialized, and a shown ad reports Finished at once.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause { get; set; }
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool initialized;

		public static bool isSupported { get { return true; } }
		public static bool allowPrecache { get; set; }

		public static void Initialize(string appId, bool testMode = false)
		{
			initialized = true;
			Debug.Log("Unity Ads: initialized " + appId + (testMode ? " (test mode)" : ""));
		}

		public static bool IsReady(string zone = null) { return initialized; }

		public static void Show(string zone = null, ShowOptions options = null)
		{
			Debug.Log("Unity Ads: showing " + (zone ?? "default zone"));
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}
