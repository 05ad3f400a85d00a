/*
 * Drives one store entry: it shows a price or bought state, turns a button click into either an
 * in-app purchase or a freebie collection, and stores ownership under a per-SKU key. OnEnable
 * subscribes to the click and to the global purchase-completed event, loads the saved flag and
 * refreshes the visuals, and OnDisable removes both handlers. A completed purchase is matched by
 * SKU and reaches OnPurchaseItemComplete, which subclasses extend to grant their reward. SetBought
 * writes the flag and then calls CheckBought, so the saved value and the visuals change together.
 */
using UnityEngine;
using System;

public class BaseStoreItem : MonoBehaviour
{
    public enum EItemType
    {
        Purchasable,
        Freebie,
    };
    public EItemType ItemType;
    public tk2dSprite Image;
    public tk2dUIItem Button;
    public tk2dTextMesh ButtonText;
    public string Sku = string.Empty;

    /// <summary>
    /// Fallback price text, used only when the store returns no info for the SKU; for example
    /// "0.99" is displayed as "$ 0.99".
    /// </summary>
    [ShowIfIntAttribute("ItemType", 0)]
    public string Price = string.Empty;

    public GameObject NotificationObject;
    public tk2dSprite BoughtGraphics;
    public bool Persistent;

    [ShowIfBoolAttribute("Persistent", true)]
    public bool Bought;

    /// <summary>
    /// Holds the last value OnValidate acted on, so an inspector edit of Bought is saved once per
    /// change rather than on every validation.
    /// </summary>
    [SerializeField, HideInInspector]
    private bool oldBought = false;

    [HideInInspector]
    public StoreMenuContainar StoreMenu;

    public bool IsOpened {
        get {
            return StoreMenu != null && StoreMenu.IsOpened;
        }
    }

    void Start ()
    {
    }

    protected virtual void OnValidate ()
    {
        if (Persistent && (oldBought!=Bought)) {
            oldBought = Bought;
            SetBought(Bought);
        }
    }

    protected virtual void OnEnable ()
    {
        Button.OnClick += OnButtonClick;
        SmartIAPAgent.OnPurchaseCompleted += OnPurchaseComplete;

        if (Persistent) {
            // The flag is stored as 0 or 1 under "Store_" + Sku, and a missing key reads as 0, so
            // the item starts unbought; non-persistent items are always reset to unbought.
            Bought = Convert.ToBoolean (EncryptedPlayerPrefs.GetInt ("Store_" + Sku, 0));
        } else {
            Bought = false;
        }

        if (ItemType == EItemType.Purchasable) {
            string Price;
            string sku = Sku;
            // Store item ids are looked up in lower case, and Purchase and OnPurchaseComplete
            // lower the Sku the same way so all three agree.
            sku = sku.ToLower ();
            SmartIAPItem Item = SmartIAP.Instance().GetItemInfo(sku);
            if (Item != null) {
                Price = Item.formattedPrice;
            } else {
                Price = "$ " + this.Price;
            }

            ButtonText.text = Price;

        }

        SetNotificationVisibility (false);
        CheckBought();
    }

    protected virtual void OnDisable ()
    {
        Button.OnClick -= OnButtonClick;
        SmartIAPAgent.OnPurchaseCompleted -= OnPurchaseComplete;
    }

    protected virtual void SetBought (bool bought)
    {
        Bought = bought;
        EncryptedPlayerPrefs.SetInt ("Store_" + Sku, Convert.ToInt32 (Bought));
        CheckBought ();
    }

    protected virtual void CheckBought ()
    {
        if (Bought) {
            // A bought item can't be clicked again, and its price label is swapped for the bought
            // graphic.
            Button.collider.enabled = false;
            ButtonText.gameObject.SetActive (false);
            BoughtGraphics.gameObject.SetActive (true);
        } else {
            Button.collider.enabled = true;
            ButtonText.gameObject.SetActive (true);
            BoughtGraphics.gameObject.SetActive (false);
        }
    }

    protected virtual void Update ()
    {
    }

    protected virtual void OnButtonClick ()
    {
        if (CanBuy ()) {
            if(ItemType == EItemType.Purchasable)
            {
                Purchase ();
            }
            else
            {
                OnCollectFreebie();
            }
        }
    }

    protected virtual bool CanBuy ()
    {
        return true;
    }

    public void SetNotificationVisibility (bool on)
    {
        if (NotificationObject) {
            NotificationObject.SetActive (on);
            StoreMenu.ShowNotificationIcon (on);
        }
    }

    public void Purchase ()
    {
        // In the editor no store is contacted, and completion is simulated at once using the
        // unlowered Sku.
        if (!Application.isEditor) {
            string sku = Sku;
            sku = sku.ToLower ();
            SmartIAP.Instance().Purchase(sku);
        } else {
            OnPurchaseCompleteNoReceipt (Sku);
        }
    }

    
    private void OnPurchaseComplete (SmartIAPReceipt receipt)
    {
        // Every enabled item receives every receipt, so only the item whose lowered Sku matches
        // reacts.
        if (receipt.sku == Sku.ToLower ()) {
            OnPurchaseItemComplete ();
        }
    }
    private void OnPurchaseCompleteNoReceipt (string sku)
    {
        if (sku == Sku) {
            OnPurchaseItemComplete ();
        }
    }
    protected virtual void OnPurchaseItemComplete ()
    {
        if (Persistent) {
            SetBought (true);
        }
    }

    protected virtual void OnCollectFreebie ()
    {
        if (Persistent) {
            SetBought (true);
        }
    }

}
