using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The store: its icon and the freebies icon on the lower bar (shopWindowCreater), the
		// panel's layout, its tabs, the timer that expires the power glove when the garage unloads,
		// and the item prefabs that StoreAssetData's two tabs name.
		static void GarageStore(GarageManager garage)
		{
			GameObject storeButton = EngineHost.Find("StoreButton");
			shopWindowCreater shop = storeButton.AddComponent<shopWindowCreater>();
			shop.StoreIcon = storeButton.AddComponent<tk2dUIItem>();
			shop.FreebiesIcon = Add<tk2dUIItem>("FreebiesButton", storeButton);
			shop.FreebiesIcon.gameObject.AddComponent<BoxCollider>();
			shop.StoreMenu = garage.StorePopUp;
			garage.shopwindowCreater = shop;

			garage.StorePopUp.Xoffset = 1.2f;
			garage.StorePopUp.BackGroundAlphaWhenOpen = 1;
			Blank(Add<SwitchStoreTab>("StoreTabs", garage.StorePopUp.gameObject));
			Add<StoreItemsTimer>("StoreItemsTimer");

			foreach (GameObject item in garage.StoreAsset.PurchasableTab.ItemsFormation)
				StoreItem(item);
			foreach (GameObject item in garage.StoreAsset.FreebiesTab.ItemsFormation)
				StoreItem(item);
		}

		// An item prefab, named after its component type (the asset is loaded before the scene is
		// built, so its names are blank placeholders until this fills them, once a world). Its
		// button, price text, bought mark and timer are blank children; the watch-video freebie
		// also has the badge that tells a free reward is waiting.
		static void StoreItem(GameObject prefab)
		{
			if (prefab.GetComponent<BaseStoreItem>() != null)
				return;
			BaseStoreItem item = (BaseStoreItem)prefab.AddComponent(typeof(BaseStoreItem).Assembly.GetType(prefab.name));
			EngineHost.Fill(item, StoreItemData(prefab.name));
			Blank(item, item is WatchVideoItem ? new[] { "Image" } : new[] { "Image", "NotificationObject" });
		}

		static string StoreItemData(string name)
		{
			switch (name)
			{
				case "CoinPackItem": return "{\"Sku\": \"NitroGoldPack\", \"Price\": \"0.99\", \"Amount\": 5}";
				case "RemoveAdsItem": return "{\"Sku\": \"NitroRemoveAds\", \"Price\": \"1.99\", \"Persistent\": true}";
				case "InfinityFuelItem": return "{\"Sku\": \"NitroInfiniteFuel\", \"Price\": \"2.99\", \"Persistent\": true}";
				case "PowerGloveItem": return "{\"Sku\": \"NitroPowerGlove\", \"Price\": \"0.99\", \"Persistent\": true}";
				case "WatchVideoItem": return "{\"ItemType\": \"Freebie\", \"Sku\": \"NitroWatchVideo\", \"Persistent\": true, \"GoldAmount\": 1}";
				default: return "{\"ItemType\": \"Freebie\"}";
			}
		}
	}
}
