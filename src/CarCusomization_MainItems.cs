/*
 * Makes one entry of the car customization main menu. Setting CarCusomization_Component stores the
 * component, copies it as the manager's linkedComponent and shows its localized title. A click
 * clears every highlight in the main menu, highlights this entry, hides the next window and has it
 * build the tier buttons for this component. The child objects "highlight" and "Title" are looked
 * up in OnEnable, so the object must have been enabled before the component is set.
 */
using UnityEngine;

public class CarCusomization_MainItems : MonoBehaviour {
    private GC_Component component;
    GameObject highlightSelection;
    tk2dTextMesh title;

    public GC_Component CarCusomization_Component
    {
        get
        {
            return this.component;
        }
        set
        {
            this.component = value;
            // The setter goes through SetUpItem so that the manager's linked component and the
            // title update together.
            SetUpItem(this.component);
        }
    }
    
    public void SetUpItem(GC_Component component)
    {
        // linkedComponent is shared on the manager, so whichever entry was set up or assigned last
        // decides it.
        GarageManager.instance.CarCustomizationManager.linkedComponent = GameTools.GC_ComponentToCarComponents(component);

        this.component = component;

        
        title.text = GarageManager.instance.GetWordByID(component.TextId);
    }

    void OnEnable()
    {
        GetComponent<tk2dUIItem>().OnClick += CarCusomization_MainItems_OnClick;
        highlightSelection = transform.FindChild("highlight").gameObject;
        title = transform.FindChild("Title").GetComponent<tk2dTextMesh>();
    }

    // Use this for initialization
    void Start()
    {
        // Clears all highlights in the main menu so no entry starts selected.
        GarageManager.instance.CarCustomizationManager.MainMenu.SelectAllComponents(false);
    }

    void CarCusomization_MainItems_OnClick()
    {
        GarageManager.instance.CarCustomizationManager.MainMenu.SelectAllComponents(false);
        selectCell(true);
        // Hidden before it is rebuilt, so it shows only the tiers of the component clicked last.
        GarageManager.instance.CarCustomizationManager.MainMenu.NextWindow.Hide();
        GarageManager.instance.CarCustomizationManager.MainMenu.NextWindow.CreateTiersButtons(this.CarCusomization_Component);
    }

    public void selectCell(bool IsSelected)
    {
        highlightSelection.SetActive(IsSelected);
    }

    void OnDisable()
    {
        GetComponent<tk2dUIItem>().OnClick -= CarCusomization_MainItems_OnClick;
    }
}
