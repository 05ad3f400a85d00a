/*
 * One-time purchase, refused once bought, that turns on infinite fuel in both the meta game and
 * the garage fuel system.
 */
using UnityEngine;

public class InfinityFuelItem : BaseStoreItem
{
    protected override bool CanBuy()
    {
        return !Bought;
    }

    protected override void OnPurchaseItemComplete()
    {
        base.OnPurchaseItemComplete();
        MetaGame.instance.InfiniteFuel = true;
        GarageManager.instance.Fuel.PurchaseInfiniteFuel();
    }
}
