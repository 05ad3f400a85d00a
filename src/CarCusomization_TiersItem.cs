/*
 * Makes one tier entry in the tiers window, with a title button that selects the tier and a buy
 * icon that doubles as a lock. SetUpItem stores the tier index, sets the localized name and
 * highlights the entry when the current car already uses this tier for its component. Ownership is
 * checked against the manager's linkedComponent and this index, both on setup and whenever
 * GarageManager raises ItemOwnedChangedHandler for the same pair. Selecting and buying are both
 * delegated to the tiers window.
 */
using UnityEngine;
using System;

public class CarCusomization_TiersItem : MonoBehaviour 
{
    CarCustomization_TiersWindow TierMenu;
    tk2dUIItem SelectTierButton;
    tk2dUIItem BuyTierButton;
    tk2dTextMesh title;
    GameObject highlightSelection;
    private int index;

    void Awake()
    {
        // Expects child objects named "highlight", "title" and "BuyIcon"; "title" carries both the
        // select button and the text mesh.
        highlightSelection = transform.FindChild("highlight").gameObject;
        SelectTierButton = transform.FindChild("title").GetComponent<tk2dUIItem>();
        title = transform.FindChild("title").gameObject.GetComponent<tk2dTextMesh>();
        BuyTierButton = transform.FindChild("BuyIcon").GetComponent<tk2dUIItem>();
        // Slot 1 of CustomizationWindows has to hold a CarCustomization_TiersWindow, or this cast
        // throws.
        TierMenu = (CarCustomization_TiersWindow)GarageManager.instance.CarCustomizationManager.CustomizationWindows[1];
    }

    void OnEnable()
    {
        SelectTierButton.OnClick += SelectTierButton_OnClick;
        BuyTierButton.OnClick += BuyTierButton_OnClick;
        GarageManager.instance.ItemOwnedChangedHandler += OnItemOwnedChanged;
    }
    void OnDisable()
    {
        SelectTierButton.OnClick -= SelectTierButton_OnClick;
        BuyTierButton.OnClick -= BuyTierButton_OnClick;
        GarageManager.instance.ItemOwnedChangedHandler -= OnItemOwnedChanged;
    }

    void OnItemOwnedChanged(CarComponents component, int index, bool newOwned)
    {
        // The event fires for every item, so each entry refreshes only when both the component and
        // the tier index match its own.
        if (GarageManager.instance.CarCustomizationManager.linkedComponent == component && this.index == index)
            CheckComponentPossession();
    }

    // Use this for initialization
	void Start () {
	}

    public void SetUpItem(int index, GC_Component component)
    {
        this.index = index;

        title.text = GarageManager.instance.GarageCarAsset.TierNames[index].GetLocalizedName();

        CarComponents carComp = GameTools.GC_ComponentToCarComponents(component);
        // The highlight is cleared first and set only when the current car's value for this
        // component equals index; components outside the switch stay unhighlighted.
        selectCell(false);
        switch (carComp)
        {
            case CarComponents.CarTexture:
                if (index == GarageManager.instance.CurrentCar.Body.Texture)
                    selectCell(true);
                break;
            case CarComponents.Glove:
                if (index == GarageManager.instance.CurrentCar.Glove.Type)
                    selectCell(true);
                break;
            case CarComponents.Skid:
                if (index == GarageManager.instance.CurrentCar.Skid.Type)
                    selectCell(true);
                break;
            case CarComponents.HiddenLight:
                if (index == GarageManager.instance.CurrentCar.HiddenLight.Type)
                    selectCell(true);
                break;
        }
        LinkToCarComponent(component);
    }

    private void BuyTierButton_OnClick()
    {
        // Selects this tier first so BuyTier acts on it rather than on the previously selected
        // tier.
        TierMenu.SelectTier(index);
        TierMenu.BuyTier();
    }

    void SelectTierButton_OnClick()
    {
        // Clears every highlight in the window so only this entry stays marked.
        TierMenu.SelectAllTiers(false);
        selectCell(true);
        TierMenu.SelectTier(index);
    }

    public void selectCell(bool IsSelected)
    {
        highlightSelection.SetActive(IsSelected);
    }

    public void LinkToCarComponent(GC_Component whichComponent)
    {
        // whichComponent is not read; ownership is checked against the manager's linkedComponent.
        CheckComponentPossession();
    }

    void ShowLock(bool show)
    {
        if (BuyTierButton != null)
        {
            // The buy icon is shown for tiers not yet owned and hidden once owned; a missing icon
            // is skipped.
            BuyTierButton.gameObject.SetActive(show);
        }
    }
    void CheckComponentPossession()
    {
        if (GarageManager.instance.GarageCarAsset.Owned.IsOwned(GarageManager.instance.CarCustomizationManager.linkedComponent, index))
        {
            ShowLock(false);
        }
        else
        {
            ShowLock(true);
        }
    }
}
