/*
 * Holds the store's prefab layouts as an asset, split into a purchasable tab and a freebies tab,
 * each a plain array of GameObjects.
 */
using UnityEngine;

namespace StoreAssetClasses
{
    public class StoreAssetData : ScriptableObject
    {
        public Purchasable_Items PurchasableTab;
        public Freebies_Items FreebiesTab;
    }

    [System.Serializable]
    public class Purchasable_Items
    {
        public GameObject[] ItemsFormation;
    }

    [System.Serializable]
    public class Freebies_Items
    {
        public GameObject[] ItemsFormation;
    }
}
