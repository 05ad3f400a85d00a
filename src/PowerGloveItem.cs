/*
 * Timed purchase: once bought, the item stays locked and shows a countdown until a configured
 * number of hours has passed since purchase, then becomes buyable again. The purchase time is
 * saved as a string next to the base bought flag. It is checked once on enable and on every
 * physics step while the store is open.
 */
using System;
using UnityEngine;

public class PowerGloveItem : BaseStoreItem
{
    public tk2dTextMesh TimerText;

    private DateTime purchaseTime;

    protected override void OnEnable()
    {
        base.OnEnable();

        if (Bought)
        {
            // If no time was saved, the default is now, which gives a zero difference, so the item
            // stays bought.
            purchaseTime = System.DateTime.Parse(EncryptedPlayerPrefs.GetString("powerGlovePurchaseTime", System.DateTime.Now.ToString()));
            TimeSpan Difference = System.DateTime.Now - purchaseTime;
            if (Difference.TotalHours >= GeneralSettings.Instance.Gameplay.PowerDurationInHours)
            {
                SetBought(false);
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void OnPurchaseItemComplete()
    {
        base.OnPurchaseItemComplete();
        purchaseTime = System.DateTime.Now;
        EncryptedPlayerPrefs.SetString("powerGlovePurchaseTime", purchaseTime.ToString());
    }

    protected override void SetBought(bool bought)
    {
        base.SetBought(bought);
        Button.collider.enabled = !bought;
    }

    protected override void CheckBought()
    {
        if (Bought)
        {
            Button.collider.enabled = false;
            ButtonText.gameObject.SetActive(false);
            TimerText.gameObject.SetActive(true);
        }
        else
        {
            Button.collider.enabled = true;
            ButtonText.gameObject.SetActive(true);
            TimerText.gameObject.SetActive(false);
        }
    }

    void FixedUpdate()
    {
        if (IsOpened)
        {
            UpdateTimer();
        }
    }

    void UpdateTimer()
    {
        if (Bought)
        {
            TimeSpan Difference = System.DateTime.Now - purchaseTime;
            if (Difference.TotalHours >= GeneralSettings.Instance.Gameplay.PowerDurationInHours)
            {
                SetBought(false);
            }
            else
            {
                // Remaining time is the purchase time plus the duration, minus now; for example,
                // bought at 10:00 with a 2-hour duration, at 11:30 this gives 1800 seconds.
                DateTime dt = purchaseTime.AddHours((double)GeneralSettings.Instance.Gameplay.PowerDurationInHours);
                TimeSpan TimeRemaining = dt - System.DateTime.Now;
                TimerText.text = GameTools.SecToTimeFormat(TimeRemaining.TotalSeconds);
            }
        }
        // Runs even when the item is not bought, so the collider and labels always match the flag.
        CheckBought();
    }

}
