/*
 * Schedules local push notifications whenever the app pauses or quits. It persists across scenes
 * and clears pending notifications on start, on every pause or resume, and on quit. On pause and
 * on quit it registers a fuel-refilled message and an inactive-player message with localized text.
 * Debug replaces both delays with SendTime.
 */
using UnityEngine;
using System;

public class GameNotification : MonoBehaviour {

    public LanguageData languageAsset;
    public bool Debug;
    [ShowIfBoolAttribute("Debug", true)]
    public int SendTime = 10;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        LocalPushNotification.CancelAllNotifications();
    }

    void Update()
    {
	
	}


    /// <summary>
    /// Any language other than Arabic reads the English text.
    /// </summary>
    public string GetWordByID(int ID)
    {
        if(MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic)
        {
            return languageAsset.GetTextForID(ID, User.Languages.Arabic);
        }
        else
        {
            return languageAsset.GetTextForID(ID, User.Languages.English);
        }
    }

    void SendTankRefilledNotification()
    {
        if(languageAsset == null)
        {
            return;
        }

        // The fuel message is sent only when fuel is 0, or always in Debug.
        if (MetaGame.instance.Fuel == 0 || Debug)
        {
            // The delay is the saved fuelLastRefillTimer plus 4800, with 1200 used when nothing is
            // saved, so the default is 6000.
            float refillTimer = EncryptedPlayerPrefs.GetFloat("fuelLastRefillTimer", 1200f);
            float refillTimeStamp = refillTimer + 4800f;
            LocalPushNotification.RegisterNotification(GetWordByID(168), GetWordByID(169), 
                                                        Debug == false ? (int)refillTimeStamp : SendTime, false);
        }
    }

    void SendInactiveUserNotification()
    {
        if(languageAsset == null)
        {
            return;
        }

        DateTime sendAt = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 17, 0, 0);
        TimeSpan playTime = sendAt - DateTime.Now;
        // Days and seconds are dropped, keeping only the hours and minutes until 17:00 today,
        // which are negative after 17:00.
        playTime = new TimeSpan(playTime.Hours, playTime.Minutes, 0);

        // At 14:30 the gap is 2:30 and adding 48h gives 50:30, which is 17:00 two days on. At
        // 18:00 the gap is -1:00 and adding 72h gives 71h, which is 17:00 three days on. A zero
        // gap takes the 72h branch.
        if(playTime.TotalMinutes > 0)
        {
            playTime = playTime.Add(new TimeSpan(48, 0, 0));
        }
        else
        {
            playTime = playTime.Add(new TimeSpan(72, 0, 0));
        }

        LocalPushNotification.RegisterNotification(GetWordByID(168), GetWordByID(177),
                                                   Debug == false ? (int)playTime.TotalSeconds : SendTime, false);
    }

    void OnApplicationPause(bool paused)
    {
        // Resuming clears everything, and only pausing reschedules, so nothing stays pending while
        // the app is in the foreground.
        LocalPushNotification.CancelAllNotifications();
        if(paused)
        {
            SendTankRefilledNotification();
            SendInactiveUserNotification();
        }
    }

    void OnApplicationQuit()
    {
        LocalPushNotification.CancelAllNotifications();
        SendTankRefilledNotification();
        SendInactiveUserNotification();
    }
}
