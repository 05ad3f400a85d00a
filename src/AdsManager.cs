/*
 * Connects the garage to the ad networks. Four debug buttons each request an interstitial from one
 * specific network. On Start the garage visit count is incremented and a coroutine waits for the
 * NPC helper message to close, then waits one more second and requests a waterfall interstitial
 * once the count is above 3. ShowAdInterstitial and ShowAdBanner only show ads when ads are not
 * removed and the game info allows them; hiding the banner is never gated.
 */
using UnityEngine;
using System.Collections;

public class AdsManager : MonoBehaviour {
    
	public tk2dBaseSprite BackGroundMask;
	public tk2dUIItem Waterfallbutton;
	public tk2dUIItem CBbutton;
	public tk2dUIItem AMbutton;
    public tk2dUIItem FLbutton;
	
	public bool IsAdsShown = false;
	
	public bool Debug = false;
	
	// Use this for initialization
	void OnEnable () {
		// Each debug button is wired to one network here, and the handler is removed again in
		// OnDisable.
		Waterfallbutton.OnClick += button_OnClick;
		CBbutton.OnClick += CBbutton_OnClick;
		AMbutton.OnClick += AMbutton_OnClick;
        FLbutton.OnClick += FLbutton_OnClick;
	}

    void FLbutton_OnClick()
    {
        GameTools.Print("SHOULD SHOW ADS ... Flurry");
        FlurryAd.Instance().LoadInterstitialAd();
    }

	void AMbutton_OnClick ()
	{
		GameTools.Print("SHOULD SHOW ADS ... ADMOB");
		AdmobAd.Instance().LoadInterstitialAd();
	}

	void CBbutton_OnClick ()
	{
		GameTools.Print("SHOULD SHOW ADS ... CHARTBOOST");
		ChartboostAd.Instance().LoadInterstitialAd();
	}
	
	void button_OnClick ()
	{
		GameTools.Print("SHOULD SHOW ADS ... WATERFALL");
        SmartAd.Instance().LoadInterstitialAd();
	}

	void OnDisable () {
		Waterfallbutton.OnClick -= button_OnClick;
		CBbutton.OnClick -= CBbutton_OnClick;
		AMbutton.OnClick -= AMbutton_OnClick;
        FLbutton.OnClick -= FLbutton_OnClick;
	}
    
    private void Start()
    {
        StartCoroutine("ShowAdsAvailability");
        // The coroutine started above does not read the count until after at least one yield, so
        // this visit is already counted; e.g. 3 → 4 passes the > 3 check.
        MetaGame.instance.GarageVisits++;
    }
	
	private IEnumerator ShowAdsAvailability()
	{
		// Polls once per frame so no ad appears over an open helper message.
		while (GarageManager.instance.NPCHelperMsg.IsWindowOpened)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(1.0f);
		// Ads start from the fourth garage visit on.
		if (MetaGame.instance.GarageVisits > 3)
		{
			GameTools.Print("SHOULD SHOW ADS");
            ShowAdInterstitial();
		}
	}
	
	public void ActivateMask(bool activated)
	{
		BackGroundMask.gameObject.SetActive(activated);
	}
	
	public void ShowAdInterstitial()
	{
        if (!MetaGame.instance.AdsRemoved && MetaGame.instance.GameInfoData.ShowAds)
		{
			SmartAd.Instance().LoadInterstitialAd();
		}
	}
    
    public void ShowAdBanner(bool show)
    {
        // A hide request always clears the flag and hides the banner, whatever the purchase or
        // config state.
        if (show == false)
        {
            IsAdsShown = false;
            SmartAd.Instance().HideBannerAd();
            return;
        }
        
        if (IsAdsShown == false && !MetaGame.instance.AdsRemoved && MetaGame.instance.GameInfoData.ShowAds)
        {
            SmartAd.Instance().ShowBannerAd();
        }
    }
}
