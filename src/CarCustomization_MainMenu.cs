/*
 * Rebuilds a scroll list with one button per GC_Component found under the current car. Buttons are
 * stacked downward by CellOffset after the old buttons are destroyed. Setting Create starts a
 * rebuild on the next Update. SelectAllComponents applies one selection state to every listed
 * button.
 */
using UnityEngine;

public class CarCustomization_MainMenu : CarCustomization
{
    public GameObject ItemPrefab;
    public float CellOffset;

    public ScrollArea ScrollArea;

    public bool Create = false;

    public void CreateComponentsButtons()
    {
        this.Show();
        ClearExistingItems();
        GC_Component[] components = GarageManager.instance.CurrentCar.GetComponentsInChildren<GC_Component>();
        for (int i = 0; i < components.Length; i++)
        {
            GameObject go = Instantiate(ItemPrefab) as GameObject;
            go.transform.parent = ScrollArea.ContentContainer.transform;
            // Each cell sits CellOffset below the last. For example, i = 2 with CellOffset 0.5
            // gives y = -1.
            go.transform.localPosition = new Vector3(0, -i * CellOffset, 0);
            go.GetComponent<CarCusomization_MainItems>().SetUpItem(components[i]);
        }
        // Content extents are recalculated after all cells are added, so scrolling covers the new
        // list.
        ScrollArea.InvokeCalculateContentExtents(Time.deltaTime);
    }

    private void ClearExistingItems()
    {
        int childrenCount = ScrollArea.ContentContainer.transform.childCount;
        // The loop runs backwards because each DestroyImmediate removes a child at once and shifts
        // the later indices.
        for (int i = childrenCount - 1; i >= 0; i--)
        {
            DestroyImmediate(ScrollArea.ContentContainer.transform.GetChild(i).gameObject);
        }
    }

    void Update()
    {
        if (Create)
        {
            // The flag is cleared first, so one set triggers exactly one rebuild.
            Create = false;
            CreateComponentsButtons();
        }
    }

    // for sync the selection status after reset and buy
    internal void SelectAllComponents(bool IsSelected)
    {
        int childShanpeButtons = ScrollArea.ContentContainer.transform.childCount;
        for (int i = (childShanpeButtons - 1); i >= 0; i--)
        {
            // Every child of the content container must carry CarCusomization_MainItems.
            ScrollArea.ContentContainer.transform.GetChild(i).gameObject.GetComponent<CarCusomization_MainItems>().selectCell(IsSelected);
        }
    }
}
