/*
 * On destroy, clears the saved bought flag of the power glove once its timed duration has passed,
 * using the same purchase-time key and hours setting as the item itself.
 */
using UnityEngine;
using System;

public class StoreItemsTimer : MonoBehaviour
{

    private DateTime lastExitGarage;
    public StoreMenuContainar StoreMenu;

    void Start()
    {
    }

    void Update()
    {
    }

    

    void OnApplicationPause(bool paused)
    {
    }

    void OnApplicationQuit()
    {
    }

    void OnDestroy()
    {
        // This is the key that a store item with Sku NitroPowerGlove writes.
        if (EncryptedPlayerPrefs.GetInt("Store_NitroPowerGlove", 0) == 1)
        {
            DateTime purchaseTime = System.DateTime.Parse(EncryptedPlayerPrefs.GetString("powerGlovePurchaseTime", System.DateTime.Now.ToString()));
            TimeSpan Difference = System.DateTime.Now - purchaseTime;
            if (Difference.TotalHours >= GeneralSettings.Instance.Gameplay.PowerDurationInHours)
            {
                EncryptedPlayerPrefs.SetInt("Store_NitroPowerGlove", 0);
            }
        }
    }
}
