/*
 * Sets up ads in Awake, then in Start keeps this object across scene loads and adds push
 * notifications. It records the time the player left in MetaGame whenever the app pauses or quits.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class PlatformInitializer : MonoBehaviour 
{
    public bool UnityAdsDebug = false;

    void Start()
    {
        DontDestroyOnLoad(this);
        gameObject.AddComponent<PushNotificationsAndroid>();
    }
    
    void Awake()
	{
        if (Advertisement.isSupported)
        {
            Advertisement.allowPrecache = true;
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", UnityAdsDebug);
        }
        else
        {
            Debug.Log("Platform not supported");
        }
	}


    
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            // Stored as a string in the current culture's date format.
            MetaGame.instance.ExitGameTimeStamp = System.DateTime.Now.ToString();
        }
    }

    void OnApplicationQuit()
    {
        MetaGame.instance.ExitGameTimeStamp = System.DateTime.Now.ToString();
    }
}
