// Stand-ins for NeatPlug's AdMob, Flurry, SmartAd (waterfall) and Push Notifications plug-ins: interstitial
// and banner requests are only logged; the push component does nothing offline.
using UnityEngine;

public class AdmobAd
{
	static readonly AdmobAd instance = new AdmobAd();
	public static AdmobAd Instance() => instance;

	public void LoadInterstitialAd() => Debug.Log("AdMob: interstitial requested (offline, none shown)");
}

public class FlurryAd
{
	static readonly FlurryAd instance = new FlurryAd();
	public static FlurryAd Instance() => instance;

	public void LoadInterstitialAd() => Debug.Log("Flurry: interstitial requested (offline, none shown)");
}

public class SmartAd
{
	static readonly SmartAd instance = new SmartAd();
	public static SmartAd Instance() => instance;

	public void LoadInterstitialAd() => Debug.Log("SmartAd: interstitial requested (offline, none shown)");

	public void ShowBannerAd() => Debug.Log("SmartAd: show banner");

	public void HideBannerAd() => Debug.Log("SmartAd: hide banner");
}

public class PushNotificationsAndroid : MonoBehaviour
{
}
