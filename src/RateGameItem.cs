/*
 * Freebie that opens the game's Android store page, built from its app id, when clicked; it only
 * navigates and grants nothing, and it sets its own localized label.
 */
using UnityEngine;

public class RateGameItem : BaseStoreItem
{
    protected override void OnEnable()
    {
        base.OnEnable();
        Persistent = false;
        ButtonText.text = GarageManager.instance.GetWordByID(178);
    }
    protected override void OnCollectFreebie()
    {
        //imediately going to android rate.
        GameTools.Print("RATE FUNCTION");
        GameTools.Print("RATE GAME ANDROID");
        Application.OpenURL ("market://details?id=" + GameInfo.Instance.ANDROID_APP_ID);
    }
}
