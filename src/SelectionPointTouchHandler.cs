/*
 * Forwards touches to the parent's GC_Component only while the camera is at the Car location, with
 * a tap sound on Began; it always returns false.
 */
using UnityEngine;

public class SelectionPointTouchHandler : TouchHandler {

	public override bool OnTouch(string whichManager, TouchObject touch)
	{
		if (GarageManager.instance.CurrentLocation == CameraLocations.Car)
		{
			transform.parent.GetComponent<GC_Component>().ReceiveTouch (touch);


			if (touch.Phase == "Began" && CommonUISoundEffects.instance != null)
			{
				CommonUISoundEffects.instance.PlaySound(CommonUISoundEffects.UISounds.Tap);
			}
		}

		return false;
	}
}
