/*
 * Freebie that shows a rewarded video and, when the video finishes, grants GoldAmount gold and
 * locks itself for 24 hours with a countdown. Here Bought means the item is on cooldown. The
 * remaining seconds are kept in the meta game, and the wall-clock time of the last disable or
 * destroy is saved, so time spent away is subtracted on the next enable. FixedUpdate counts down
 * while the item is locked and otherwise refreshes the ad-ready label.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

public class WatchVideoItem : BaseStoreItem
{
    public tk2dTextMesh TimerText;

    private float remainingTime;
    public int GoldAmount = 1;

    protected override void OnEnable()
    {
        base.OnEnable();

        ButtonText.gameObject.SetActive(false);
        TimerText.gameObject.SetActive(true);
        CheckText();

        if (Bought)
        {
            // With no saved time the default is now, so nothing is subtracted; for example, 3600
            // seconds left and 600 seconds away leaves 3000.
            DateTime lastViewTime = System.DateTime.Parse(EncryptedPlayerPrefs.GetString("lastSavedViewTimestamp", System.DateTime.Now.ToString()));
            TimeSpan Difference = System.DateTime.Now - lastViewTime;

            this.remainingTime = MetaGame.instance.RemainingTimeToUnlockReward;
            UpdateTimer((float)Difference.TotalSeconds);       
        }
        else
        {
            // Not on cooldown: this rewrites the flag and shows the notification so the free
            // reward is advertised.
            SetBought(false);
        }

    }

    protected override void OnDisable()
    {
        base.OnDisable();
        MetaGame.instance.RemainingTimeToUnlockReward = remainingTime;
        EncryptedPlayerPrefs.SetString("lastSavedViewTimestamp", System.DateTime.Now.ToString());
    }

    void FixedUpdate ()
    {
        if (Bought)
        {
            UpdateTimer(Time.fixedDeltaTime);
        }
        else
        {
            CheckText();
        }
    }

    void CheckText()
    {
        // In the editor, ads always count as ready.
        bool Ready = Application.isEditor ? true : Advertisement.IsReady(null);
        
        if(Ready)
        {
            if ( ! Bought )
            {
                TimerText.text = GarageManager.instance.GetWordByID(172);
                TimerText.color = Color.white;
            }
        }
        else
        {
            TimerText.text = GarageManager.instance.GetWordByID(195);
            TimerText.color = Color.white * 0.65f;
        }
    }

    protected override void CheckBought()
    {
        bool Ready = Application.isEditor ? true : Advertisement.IsReady(null);

        if (Ready)
        {
            if (Bought)
            {
                Button.collider.enabled = false;
                TimerText.color = Color.white * 0.65f;
            }
            else
            {
                Button.collider.enabled = true;
                TimerText.color = Color.white;
            }
        }
        else
        {
            // With no ad ready, the button is disabled and dimmed to 65% even when the item is off
            // cooldown.
            Button.collider.enabled = false;
            TimerText.color = Color.white * 0.65f;
        }
    }

    protected override void SetBought(bool bought)
    {
        // Outside play mode, as when OnValidate calls it, only the base behaviour runs and the
        // notification is left alone.
        if (!Application.isPlaying)
        {
            base.SetBought(bought);
            return;
        }
        base.SetBought(bought);
        SetNotificationVisibility(!bought);
        CheckBought();
    }

    void UpdateTimer(float deltaTime)
    {
        // Does nothing once the time has run out; when a step crosses zero, the item is unlocked.
        if(this.remainingTime > 0f)
        {
            remainingTime -= deltaTime;
            TimerText.text = GameTools.SecToTimeFormat(remainingTime);
            TimerText.color = Color.white * 0.65f;
            if (remainingTime <= 0f)
            {
                SetBought(false);
            }
        }
    }

    void AddRewardAndStartTimer()
    {
        //start showing the Timer
        remainingTime = 24*3600;//24 hours in seconds
        // Mirrored to the meta game at once, so a later OnEnable reads the full 86400 seconds.
        MetaGame.instance.RemainingTimeToUnlockReward = remainingTime;

        MetaGame.instance.Golds += GoldAmount;
    }

    protected override void OnCollectFreebie()
    {
        if(Advertisement.IsReady(null))
        {
            GameTools.Print("Show Unity Ads");
            Advertisement.Show("rewardedVideoZone", new ShowOptions()
            {
                pause = true,
                resultCallback = result =>
                {
                    // Skipped or failed views grant nothing and leave the item unlocked.
                    if (result == ShowResult.Finished)
                    {
                        AddRewardAndStartTimer();
                        SetBought(true);
                    }
                    return;
                }
            });
        }
    }

    void OnDestroy()
    {
        MetaGame.instance.RemainingTimeToUnlockReward = remainingTime;
        EncryptedPlayerPrefs.SetString("lastSavedViewTimestamp", System.DateTime.Now.ToString());
    }
}
