/*
 * Opens the store popup in one of two modes from its icons. Both modes show the popup, hide the
 * lower bar, set which title is visible and rebuild the item row from the matching tab's item
 * list. Only the purchasable mode shows the restore button and notifies the tutorial. A tap sound
 * plays when the sound singleton exists.
 */
using UnityEngine;


public class shopWindowCreater : MonoBehaviour {

    public tk2dUIItem StoreIcon;
    public tk2dUIItem FreebiesIcon;
    public StoreMenuContainar StoreMenu;

    void OnEnable()
    {
        StoreIcon.OnClick += StoreIcon_OnClick;
        FreebiesIcon.OnClick += FreebiesIcon_OnClick;
    }

    void OnDisable()
    {
        StoreIcon.OnClick -= StoreIcon_OnClick;
        FreebiesIcon.OnClick -= FreebiesIcon_OnClick;
    }

    public void OpenFreebies()
    {
        GarageManager.instance.ShowStorePopUp(true);
        GarageManager.instance.UIManager.ShowLowerBar(false);
        StoreMenu.RestoreButton.gameObject.SetActive(false);
        StoreMenu.PurchasableTitle.SetActive(false);
        StoreMenu.FreebiesTitle.SetActive(true);
        // Rebuilding clears the previous tab's items first, so switching modes never mixes items
        // from both tabs.
        StoreMenu.CreateStoreMenu(GarageManager.instance.StoreAsset.FreebiesTab.ItemsFormation);

        // The sound singleton may be absent, in which case the sound is simply skipped.
        if (CommonUISoundEffects.instance != null)
        {
            CommonUISoundEffects.instance.PlaySound(CommonUISoundEffects.UISounds.Tap);
        }

    }

    public void OpenStore()
    {
        GarageManager.instance.TutorialManager.SpecialColliderPressed(false);
        
        GarageManager.instance.ShowStorePopUp(true);
        GarageManager.instance.UIManager.ShowLowerBar(false);
        StoreMenu.RestoreButton.gameObject.SetActive(true);
        StoreMenu.PurchasableTitle.SetActive(true);
        StoreMenu.FreebiesTitle.SetActive(false);
        StoreMenu.CreateStoreMenu(GarageManager.instance.StoreAsset.PurchasableTab.ItemsFormation);

        if (CommonUISoundEffects.instance != null)
        {
            CommonUISoundEffects.instance.PlaySound(CommonUISoundEffects.UISounds.Tap);
        }

    }


    public void FreebiesIcon_OnClick()
    {
        OpenFreebies();
    }

    public void StoreIcon_OnClick()
    {
        OpenStore();
       
    }
}
