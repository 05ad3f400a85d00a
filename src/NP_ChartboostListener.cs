/*
 * Listens to the static ChartboostAdAgent events for more-apps, interstitial and rewarded-video
 * ads. Awake retains the object and calls ChartboostAd.Instance(). OnEnable subscribes the
 * handlers and OnDisable removes the same set, so the handlers run only while the component is
 * enabled. When debug is set, every handler logs its call with the location, plus the error or
 * reward when one is given. The interstitial present, dismiss and click handlers also turn the
 * garage ads mask on or off when a GarageManager exists.
 */
using UnityEngine;

public class NP_ChartboostListener : MonoBehaviour
{
    /// <summary>
    /// Gates every log line below; it is on by default.
    /// </summary>
    public bool debug = true;

    /// <summary>
    /// Static, so all instances of this listener share one value. It is passed by ref so that
    /// RetainGameObject can read and change it.
    /// </summary>
    static bool _instanceFound = false;
    void Awake()
    {
        // Retain this GameObject because it relays messages back to native code
        ChartboostAdAgent.RetainGameObject(ref _instanceFound, this.gameObject);

        ChartboostAd.Instance();
    }

    /// <summary>
    /// Subscribes sixteen handlers: four for more-apps, four for interstitials, two for clicks on
    /// those, and six for rewarded video. OnDisable has to remove every one added here, or the
    /// static events would still call a disabled or destroyed listener.
    /// </summary>
    void OnEnable()
    {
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
    /// Mirrors OnEnable one for one, so a handler added there must also be removed here.
    /// </summary>
    void OnDisable()
    {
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
    /// Only logs; nothing else reacts to a more-apps ad being received.
    /// </summary>
    void OnReceiveAdMoreApps(string location)
    {
        if (debug)
            Debug.Log("" + this.GetType().ToString() + " - OnReceiveAdMoreApps() Fired. Location: " + location);
    }

    void OnFailedToReceiveAdMoreApps(string location, string err)
    {
        if (debug)
            Debug.Log("" + this.GetType().ToString() + " - OnFailedToReceiveAdMoreApps() Fired. Location: " + location + ", Error: " + err);
    }

    void OnPresentScreenMoreApps(string location)
    {
        if (debug)
            Debug.Log("" + this.GetType().ToString() + " - OnPresentScreenMoreApps() Fired. Location: " + location);
    }

    void OnDismissScreenMoreApps(string location)
    {
        if (debug)
            Debug.Log("" + this.GetType().ToString() + " - OnDismissScreenMoreApps() Fired. Location: " + location);
    }

    void OnReceiveAdInterstitial(string location)
    {
        if (debug)
            Debug.Log("" + this.GetType().ToString() + " - OnReceiveAdInterstitial() Fired. Location: " + location);
    }

    void OnFailedToReceiveAdInterstitial(string location, string err)
    {
        if (debug)
            Debug.Log("" + this.GetType().ToString() + " - OnFailedToReceiveAdInterstitial() Fired. Location: " + location + ", Error: " + err);
    }

    /// <summary>
    /// Turns the ads mask on while an interstitial is showing.
    /// </summary>
    void OnPresentScreenInterstitial(string location)
    {
        if (debug)
            Debug.Log("" + this.GetType().ToString() + " - OnPresentScreenInterstitial() Fired. Location: " + location);

        // Uses Unity's object test, so nothing happens unless a live GarageManager exists.
        if (GarageManager.instance)
        {
            GarageManager.instance.AdsManager.ActivateMask(true);
        }
    }

    /// <summary>
    /// Turns the mask off again when the interstitial closes.
    /// </summary>
    void OnDismissScreenInterstitial(string location)
    {
        if (debug)
            Debug.Log("" + this.GetType().ToString() + " - OnDismissScreenInterstitial() Fired. Location: " + location);

        if (GarageManager.instance)
        {
            GarageManager.instance.AdsManager.ActivateMask(false);
        }
    }

    void OnAdMoreAppsClicked(string location)
    {
        if (debug)
            Debug.Log("" + this.GetType().ToString() + " - OnAdMoreAppsClicked() Fired. Location: " + location);
    }

    /// <summary>
    /// A click also turns the mask off, just as a dismiss does.
    /// </summary>
    void OnAdInterstitialClicked(string location)
    {
        if (debug)
            Debug.Log("" + this.GetType().ToString() + " - OnAdInterstitialClicked() Fired. Location: " + location);

        if (GarageManager.instance)
        {
            GarageManager.instance.AdsManager.ActivateMask(false);
        }
    }

    /// <summary>
    /// The rewarded-video handlers from here on only log.
    /// </summary>
    void OnReceiveAdRewardedVideo(string location)
    {
        if (debug)
            Debug.Log("" + this.GetType().ToString() + " - OnReceiveAdRewardedVideo() Fired. Location: " + location);
    }

    void OnFailedToReceiveAdRewardedVideo(string location, string err)
    {
        if (debug)
            Debug.Log("" + this.GetType().ToString() + " - OnFailedToReceiveAdRewardedVideo() Fired. Location: " + location + ", Error: " + err);
    }

    void OnPresentScreenRewardedVideo(string location)
    {
        if (debug)
            Debug.Log("" + this.GetType().ToString() + " - OnPresentScreenRewardedVideo() Fired. Location: " + location);
    }

    void OnDismissScreenRewardedVideo(string location)
    {
        if (debug)
            Debug.Log("" + this.GetType().ToString() + " - OnDismissScreenRewardedVideo() Fired. Location: " + location);
    }

    /// <summary>
    /// The reward amount is only written to the log here.
    /// </summary>
    void OnAdRewardedVideoCompleted(string location, int reward)
    {
        if (debug)
            Debug.Log("" + this.GetType().ToString() + " - OnAdRewardedVideoCompleted() Fired. Location: " + location + ", reward: " + reward);
    }

    void OnAdRewardedVideoClicked(string location)
    {
        if (debug)
            Debug.Log("" + this.GetType().ToString() + " - OnAdRewardedVideoClicked() Fired. Location: " + location);
    }
}
