/*
 * Purchase item that adds Amount gold each time a purchase completes.
 */
using UnityEngine;

public class CoinPackItem : BaseStoreItem
{
	public int Amount = 5;

	protected override void OnPurchaseItemComplete()
	{
		base.OnPurchaseItemComplete();
        MetaGame.instance.Golds += Amount;
	}
}
