/*
 * One-time purchase, refused once bought, that sets the meta game's ads-removed flag when it
 * completes.
 */
using UnityEngine;

public class RemoveAdsItem : BaseStoreItem
{
    protected override bool CanBuy()
    {
        return !Bought;
    }
    protected override void OnPurchaseItemComplete ()
    {
        base.OnPurchaseItemComplete();
        MetaGame.instance.AdsRemoved = true;
    }
}
