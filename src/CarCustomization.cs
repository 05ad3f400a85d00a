using UnityEngine;
/// This class is the base class for customizing robots
/// and their paramehters, should the player be allowed to
public class CarCustomization : MonoBehaviour {
	public CarCustomization PreviousWindow;
	public CarCustomization NextWindow;
    public CustomizationWindowType WindowType;
	/// <summary>
	/// Base for a chain of customization windows linked by PreviousWindow and NextWindow.
	/// </summary>
	public void Hide()
	{
		this.gameObject.SetActive(false);	
		OnHide();
	}
	
	public void Show()
	{
	    // Showing a window hides its previous one and makes it the manager's current window.
	    if (this.PreviousWindow != null)
		    this.PreviousWindow.Hide();

        GarageManager.instance.CarCustomizationManager.CurrentWindow = this;

		this.gameObject.SetActive(true);
		OnShow();
	}
	
	/// <summary>
	/// Returns null when the chain is left, either at the first window or after a car purchase
	/// attempt, which callers use to leave the customization view.
	/// </summary>
	public CarCustomization GoBack()
	{
        //condition for handling a special case in robotsDetails settings
        if (GarageManager.instance.CarCustomizationManager.tryToBuyCar)
        {
            GarageManager.instance.CarCustomizationManager.HideAllWindows();
            // The flag is cleared so the next back steps through windows normally.
            GarageManager.instance.CarCustomizationManager.tryToBuyCar = false;
            return null;
        }

        if (this.PreviousWindow != null)
		{
			this.Hide();
			this.PreviousWindow.Show();
		}
		return this.PreviousWindow;
	}
	
	public virtual void OnShow()
	{
	}
	public virtual void OnHide()
	{
	}
	
	public virtual void CreateTiersButtons(GC_Component component = null)
	{
	}

    // nessicary for glass
    public virtual void LinkToCarComponent(CarComponents comp, int type)
    {
    }
}
