/*
 * Logs every Chartboost ad callback for the more-apps, interstitial and rewarded-video formats
 * while the component is enabled. Awake passes a shared static flag and this game object to
 * ChartboostAdAgent and then calls ChartboostAd.Instance(). OnEnable and OnDisable attach and
 * detach the same set of handlers on ChartboostAdAgent's static events. Each handler only writes a
 * Debug.Log line, and only when debug is set, so the class changes no game state.
 */
using UnityEngine;

public class ChartboostAdListener : MonoBehaviour {
    /// <summary>
    /// Gates every handler's log output; because it is a public field, the value set in the
    /// Inspector overrides this default of true.
    /// </summary>
    public bool debug = true;

    /// <summary>
    /// Static, so one flag is shared by every ChartboostAdListener in the process; it is passed by
    /// reference so the callee can change the value that all instances see.
    /// </summary>
    private static bool _instanceFound = false;
    
    void Awake() {
        // Runs before ChartboostAd.Instance() below, so the agent receives this game object and
        // the shared flag first.
        ChartboostAdAgent.RetainGameObject(ref _instanceFound, gameObject, null);

        ChartboostAd.Instance();
    }
	
	/// <summary>
	/// Subscribes sixteen handlers, one per agent event. This runs on every enable, but OnDisable
	/// removes the same handlers, so toggling the component does not stack duplicate subscriptions
	/// that would log each event twice.
	/// </summary>
	void OnEnable(){
        ChartboostAdAgent.OnReceiveAdMoreApps += OnReceiveAdMoreApps;
        ChartboostAdAgent.OnFailedToReceiveAdMoreApps += OnFailedToReceiveAdMoreApps;
        ChartboostAdAgent.OnPresentScreenMoreApps += OnPresentScreenMoreApps;
        ChartboostAdAgent.OnDismissScreenMoreApps += OnDismissScreenMoreApps;
        
		ChartboostAdAgent.OnReceiveAdInterstitial += OnReceiveAdInterstitial;
		ChartboostAdAgent.OnFailedToReceiveAdInterstitial += OnFailedToReceiveAdInterstitial;
		ChartboostAdAgent.OnPresentScreenInterstitial += OnPresentScreenInterstitial;
		ChartboostAdAgent.OnDismissScreenInterstitial += OnDismissScreenInterstitial;
        ChartboostAdAgent.OnAdMoreAppsClicked += OnAdMoreAppsClicked;
		ChartboostAdAgent.OnAdInterstitialClicked += OnAdInterstitialClicked;
		
		ChartboostAdAgent.OnReceiveAdRewardedVideo += OnReceiveAdRewardedVideo;
		ChartboostAdAgent.OnFailedToReceiveAdRewardedVideo += OnFailedToReceiveAdRewardedVideo;
		ChartboostAdAgent.OnPresentScreenRewardedVideo += OnPresentScreenRewardedVideo;
		ChartboostAdAgent.OnDismissScreenRewardedVideo += OnDismissScreenRewardedVideo;
		ChartboostAdAgent.OnAdRewardedVideoCompleted += OnAdRewardedVideoCompleted;
		ChartboostAdAgent.OnAdRewardedVideoClicked += OnAdRewardedVideoClicked;
	}
	
	/// <summary>
	/// Must remove exactly the handlers added in OnEnable. The events are static, so a handler left
	/// attached would keep this component referenced and would still be invoked after the object is
	/// gone.
	/// </summary>
	void OnDisable(){
        ChartboostAdAgent.OnReceiveAdMoreApps -= OnReceiveAdMoreApps;
        ChartboostAdAgent.OnFailedToReceiveAdMoreApps -= OnFailedToReceiveAdMoreApps;
        ChartboostAdAgent.OnPresentScreenMoreApps -= OnPresentScreenMoreApps;
        ChartboostAdAgent.OnDismissScreenMoreApps -= OnDismissScreenMoreApps;
        
		ChartboostAdAgent.OnReceiveAdInterstitial -= OnReceiveAdInterstitial;
		ChartboostAdAgent.OnFailedToReceiveAdInterstitial -= OnFailedToReceiveAdInterstitial;
		ChartboostAdAgent.OnPresentScreenInterstitial -= OnPresentScreenInterstitial;
		ChartboostAdAgent.OnDismissScreenInterstitial -= OnDismissScreenInterstitial;
        ChartboostAdAgent.OnAdMoreAppsClicked -= OnAdMoreAppsClicked;
		ChartboostAdAgent.OnAdInterstitialClicked -= OnAdInterstitialClicked;
		
		ChartboostAdAgent.OnReceiveAdRewardedVideo -= OnReceiveAdRewardedVideo;
		ChartboostAdAgent.OnFailedToReceiveAdRewardedVideo -= OnFailedToReceiveAdRewardedVideo;
		ChartboostAdAgent.OnPresentScreenRewardedVideo -= OnPresentScreenRewardedVideo;
		ChartboostAdAgent.OnDismissScreenRewardedVideo -= OnDismissScreenRewardedVideo;
		ChartboostAdAgent.OnAdRewardedVideoCompleted -= OnAdRewardedVideoCompleted;
		ChartboostAdAgent.OnAdRewardedVideoClicked -= OnAdRewardedVideoClicked;
	}
	
    /// <summary>
    /// Every handler follows one pattern: it prefixes the runtime type name, so a subclass logs
    /// under its own name, then adds the event name and location. For example, location "Main Menu"
    /// gives "ChartboostAdListener - OnReceiveAdMoreApps() Fired. Location: Main Menu".
    /// </summary>
    void OnReceiveAdMoreApps(string location) {
        if(debug){Debug.Log(GetType().ToString() + " - OnReceiveAdMoreApps() Fired. Location: " + location);}
    }
    
    /// <summary>
    /// Failure handlers also append the error text supplied by the agent after ", Error: ".
    /// </summary>
    void OnFailedToReceiveAdMoreApps(string location, string err) {
        if(debug){Debug.Log(GetType().ToString() + " - OnFailedToReceiveAdMoreApps() Fired. Location: " + location + ", Error: " + err);}
    }

    void OnPresentScreenMoreApps(string location) {
        if(debug){Debug.Log(GetType().ToString() + " - OnPresentScreenMoreApps() Fired. Location: " + location);}
    }
    
    void OnDismissScreenMoreApps(string location) {
        if(debug){Debug.Log(GetType().ToString() + " - OnDismissScreenMoreApps() Fired. Location: " + location);}
    }
    
    void OnReceiveAdInterstitial(string location) {
        if(debug){Debug.Log(GetType().ToString() + " - OnReceiveAdInterstitial() Fired. Location: " + location);}
    }
    
    void OnFailedToReceiveAdInterstitial(string location, string err) {
        if(debug){Debug.Log(GetType().ToString() + " - OnFailedToReceiveAdInterstitial() Fired. Location: " + location + ", Error: " + err);}
    }

    void OnPresentScreenInterstitial(string location) {
        if(debug){Debug.Log(GetType().ToString() + " - OnPresentScreenInterstitial() Fired. Location: " + location);}
    }
    
    void OnDismissScreenInterstitial(string location) {
        if(debug){Debug.Log(GetType().ToString() + " - OnDismissScreenInterstitial() Fired. Location: " + location);}
    }

    void OnAdMoreAppsClicked(string location) {
        if(debug){Debug.Log(GetType().ToString() + " - OnAdMoreAppsClicked() Fired. Location: " + location);}
    }
    
    void OnAdInterstitialClicked(string location) {
        if(debug){Debug.Log(GetType().ToString() + " - OnAdInterstitialClicked() Fired. Location: " + location);}
    }
    
    void OnReceiveAdRewardedVideo(string location) {
        if(debug){Debug.Log(GetType().ToString() + " - OnReceiveAdRewardedVideo() Fired. Location: " + location);}
    }
    
    void OnFailedToReceiveAdRewardedVideo(string location, string err) {
        if(debug){Debug.Log(GetType().ToString() + " - OnFailedToReceiveAdRewardedVideo() Fired. Location: " + location + ", Error: " + err);}
    }

    void OnPresentScreenRewardedVideo(string location) {
        if(debug){Debug.Log(GetType().ToString() + " - OnPresentScreenRewardedVideo() Fired. Location: " + location);}
    }
    
    void OnDismissScreenRewardedVideo(string location) {
        if(debug){Debug.Log(GetType().ToString() + " - OnDismissScreenRewardedVideo() Fired. Location: " + location);}
    }
    
    /// <summary>
    /// The reward integer is concatenated as decimal text, so reward 10 yields ", reward: 10";
    /// nothing is granted here, it is only logged.
    /// </summary>
    void OnAdRewardedVideoCompleted(string location, int reward) {
        if(debug){Debug.Log(GetType().ToString() + " - OnAdRewardedVideoCompleted() Fired. Location: " + location + ", reward: " + reward);}
    }

    void OnAdRewardedVideoClicked(string location) {
        if(debug){Debug.Log(GetType().ToString() + " - OnAdRewardedVideoClicked() Fired. Location: " + location);}
    }
}
