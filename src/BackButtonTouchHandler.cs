/*
 * Handles the garage's back action, both from a touch on the back collider and from a forced call.
 * A forced back closes every overlay at once: the message window, fuel window, race confirmation,
 * customization step and poster menu. It then pans the camera to Default and shows the back
 * button. A normal back closes only the topmost thing, checking open popups first (store, message,
 * fuel) and then acting on the current camera location. The tutorial's special collider is
 * switched off at the start and switched on again only on paths that return to Default.
 */
using UnityEngine;

public class BackButtonTouchHandler : TouchHandler {
	
	[SerializeField]
	private CameraRelocator relocator;
	
	protected override void Start () {
		base.Start();
	}
	
	protected override void OnDestroy () {
		base.OnDestroy();
	}
	
	public override bool OnTouch(string whichManager, TouchObject touch)
	{
        // Only a touch that has ended triggers Back, so press and drag phases are ignored;
        // returning false in every case.
        if (touch.Phase == "Ended")
        {
            Back();
        }
		return false;
	}

    // false indicates that it was triggired using the button, true indicates androidback
    public void Back(bool forceBack = false){
		// Disabled first; only the branches that end at the Default view turn it back on.
		GarageManager.instance.TutorialManager.SpecialColliderPressed(false);
		
        if (forceBack)
		{
			GarageManager.instance.ShowMessegeWindow(false);
			GarageManager.instance.BuyFuelWindow.Back(true);
			GarageManager.instance.ShowRaceConfirmation(false);
            // GoBack steps the customization back one window; null means there was no earlier
            // window (or the buy-car case reset the windows), so the shown car is removed and the
            // view leaves the car.
            if (GarageManager.instance.CarCustomizationManager.CurrentWindow.GoBack() == null)
            {
                GarageManager.instance.carSelector.DestroyLastCar();
                relocator.PanToLocation(CameraLocations.Default);
            }
            
            // poster menus only in stats
            if (GarageManager.instance.CurrentPosterMenu != null)
			{
				GarageManager.instance.CurrentPosterMenu.Close();
			}
            
			relocator.PanToLocation(CameraLocations.Default);
			GarageManager.instance.TutorialManager.SpecialColliderPressed(true);
			GarageManager.instance.ShowBackButton(true);
			return;
		}

		// The order matters: a popup is closed before the camera location is considered, so one
		// press closes only one thing.
		if (GarageManager.instance.IsStoreMenuOpened)
		{
			GarageManager.instance.ShowStorePopUp(false);
			GarageManager.instance.UIManager.ShowLowerBar(true);
		}
		else if (GarageManager.instance.IsMessegeWindowOpened)
		{
			GarageManager.instance.ShowMessegeWindow(false);
		}
		else if (GarageManager.instance.IsBuyFuelWindowOpened)
		{
			GarageManager.instance.BuyFuelWindow.Back();
		}
		else if (GarageManager.instance.CurrentLocation == CameraLocations.Door)
		{
            // At the door, an open race confirmation is closed first; a second press then returns
            // to Default.
            if (GarageManager.instance.IsRaceConfirmationOpened)
            {
                GarageManager.instance.ShowRaceConfirmation(false);
            }
            else
            {
    			relocator.PanToLocation(CameraLocations.Default);
                GarageManager.instance.TutorialManager.SpecialColliderPressed(true);
            }
		}
		else if (GarageManager.instance.CurrentLocation == CameraLocations.Stats)
		{
			// In Stats, an open poster menu is closed first; only with none open does the camera
			// leave.
			if (GarageManager.instance.CurrentPosterMenu == null)
			{
				relocator.PanToLocation(CameraLocations.Default);
				GarageManager.instance.TutorialManager.SpecialColliderPressed(true);
			}
			else
			{
				GarageManager.instance.CurrentPosterMenu.Close();
			}
		}
        else if (GarageManager.instance.CurrentLocation == CameraLocations.Car)
        {
            // A non-null result means a previous customization window is now shown, so the camera
            // stays on the car.
            if (GarageManager.instance.CarCustomizationManager.CurrentWindow.GoBack() == null)
            {
                GarageManager.instance.carSelector.DestroyLastCar();
                relocator.PanToLocation(CameraLocations.Default);
                GarageManager.instance.TutorialManager.SpecialColliderPressed(true);
            }
        }
        else if (GarageManager.instance.CurrentLocation == CameraLocations.Options)
        {
            relocator.PanToLocation(CameraLocations.Default);
            GarageManager.instance.TutorialManager.SpecialColliderPressed(true);
        }
    }
}
