using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Lists the tiers of one car component and tracks which tier is selected.
/// </summary>
public class CarCustomization_TiersWindow : CarCustomization {
    public GameObject ItemPerfab;
    public ScrollArea ScrollArea;
    public tk2dTextMesh ScrollAreaTitle;
    public float CellOffset;
    public float StartYShift;

    GC_Component component;

    List<CarCusomization_TiersItem> tierItems;

    public void OnEnable() {
        // Before the first CreateTiersButtons, component and tierItems are unset, so refresh is
        // skipped.
        if(component != null)
        {
            RefreshTiersLocking();
        }
    }

    public override void CreateTiersButtons (GC_Component component = null) {
        this.Show();

        // component is dereferenced here, so the null default for the parameter cannot actually be
        // passed.
        ScrollAreaTitle.text = GarageManager.instance.GetWordByID(component.TextId);

        ClearExistingItems();
        // save the component that is still in show from window to tier item
        GarageManager.instance.CarCustomizationManager.linkedComponent = GameTools.GC_ComponentToCarComponents(component);
        this.component = component;

        int count = component.GetTierCount();
        for (int i = 0; i < count; i++) {
            GameObject go = Instantiate(ItemPerfab) as GameObject;
            go.transform.parent = ScrollArea.ContentContainer.transform;
            go.transform.localPosition = new Vector3(0, -i * CellOffset, 0);
            CarCusomization_TiersItem item = go.GetComponent<CarCusomization_TiersItem>();
            // The tier index also serves as the component type used for ownership and prices.
            item.SetUpItem(i, component); // i = component type == index of tier
            tierItems.Add(item);
        }
        ScrollArea.InvokeCalculateContentExtents(Time.deltaTime);
    }

    private void ClearExistingItems() {
        // The list is rebuilt together with the children, so tierItems[i] stays the item at tier
        // i.
        tierItems = new List<CarCusomization_TiersItem>(10);
        int childrenCount = ScrollArea.ContentContainer.transform.childCount;
        for (int i = childrenCount - 1; i >= 0; i--) {
            DestroyImmediate(ScrollArea.ContentContainer.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// called by buy window when user buy and confirm buy an item
    /// </summary>
    public void RefreshTiersLocking()
    {
        ScrollAreaTitle.text = GarageManager.instance.GetWordByID(component.TextId);

        for (int i = tierItems.Count - 1; i >= 0; i--) {
            tierItems[i].LinkToCarComponent(component);
        }
    }

	public void SelectTier(int index) {
        if (component != null)
        {
            component.TierSelected(index);
            SelectAllTiers(false);
			// index must be below the tier count, or the list lookup throws.
			tierItems[index].selectCell(true);
            GarageManager.instance.CarCustomizationManager.linkedComponentType = index;
        }
	}

	public void BuyTier() {
        // if it is not yet owned
        if (!GarageManager.instance.IsCarComponentOwned(GameTools.GC_ComponentToCarComponents(component), component.GetSelectedTierInt()))
        {
            // save the component that is still in show from tier window to buy window
            NextWindow.LinkToCarComponent(GameTools.GC_ComponentToCarComponents(component), component.GetSelectedTierInt());
            NextWindow.Show();
        }
        else
        { // no point to buy anymore
            NextWindow.Hide();
        }
    }

    /// <summary>
    /// Set wheter to select all conponents
    /// </summary>
    /// <param name="IsSelected">if set to <c>true</c> [is selected].</param>
    internal void SelectAllTiers(bool IsSelected) {
        for (int i = tierItems.Count - 1; i >= 0; i--) {
            tierItems[i].selectCell(IsSelected);
        }
    }
}
