// Stand-in for NeatPlug's Chartboost plug-in (ChartboostAd, ChartboostAdAgent): requests are only logged.
// The agent's events stay declared for the game's listeners; offline no ad arrives, so none is raised.
using System;
using UnityEngine;

public class ChartboostAd
{
	static readonly ChartboostAd instance = new ChartboostAd();
	public static ChartboostAd Instance() => instance;

	public void LoadInterstitialAd() => Debug.Log("Chartboost: interstitial requested (offline, none shown)");
}

#pragma warning disable 0067 // events no offline ad raises
public class ChartboostAdAgent : MonoBehaviour
{
	public static event Action<string> OnReceiveAdMoreApps;
	public static event Action<string, string> OnFailedToReceiveAdMoreApps;
	public static event Action<string> OnPresentScreenMoreApps;
	public static event Action<string> OnDismissScreenMoreApps;
	public static event Action<string> OnAdMoreAppsClicked;

	public static event Action<string> OnReceiveAdInterstitial;
	public static event Action<string, string> OnFailedToReceiveAdInterstitial;
	public static event Action<string> OnPresentScreenInterstitial;
	public static event Action<string> OnDismissScreenInterstitial;
	public static event Action<string> OnAdInterstitialClicked;

	public static event Action<string> OnReceiveAdRewardedVideo;
	public static event Action<string, string> OnFailedToReceiveAdRewardedVideo;
	public static event Action<string> OnPresentScreenRewardedVideo;
	public static event Action<string> OnDismissScreenRewardedVideo;
	public static event Action<string, int> OnAdRewardedVideoCompleted;
	public static event Action<string> OnAdRewardedVideoClicked;

	// The first listener object (with objectsToRetain) is kept across scene loads and the shared flag set;
	// later ones are left to their own scene.
	public static void RetainGameObject(ref bool instanceFound, GameObject gameObject, GameObject[] objectsToRetain = null)
	{
		if (instanceFound)
			return;
		instanceFound = true;
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		if (objectsToRetain != null)
			foreach (GameObject retained in objectsToRetain)
				UnityEngine.Object.DontDestroyOnLoad(retained);
	}
}
