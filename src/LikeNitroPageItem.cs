/*
 * Freebie whose click opens a Facebook page instead of granting a reward; it sets its own
 * localized label after the base setup.
 */
using UnityEngine;

public class LikeNitroPageItem : BaseStoreItem
{
    private const string NITRO_PAGE_ID = "YOUR_FACEBOOK_PAGE_ID";

    protected override void OnEnable()
    {
        base.OnEnable();
        Persistent = false;
        ButtonText.text = GarageManager.instance.GetWordByID(186);
    }
    protected override void OnCollectFreebie()
    {
        FacebookSDKSingleton.Instance.OpenFacebookPage(NITRO_PAGE_ID);
    }
}
