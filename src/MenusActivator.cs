/*
 * Pans the camera to the configured menu location when a touch ends here under the "Main" or "Hud"
 * manager, and reports the press to the tutorial manager.
 */
using UnityEngine;

public class MenusActivator : TouchHandler
{
	[SerializeField]
	CameraRelocator relocator;

	public CameraLocations PanToMenu;
	protected override void Start()
	{
		base.Start();


	}

	private void Update()
	{

	}
	public override bool OnTouch(string whichManager, TouchObject touch)
	{
		if (whichManager == "Main" || whichManager == "Hud")
		{
			if (touch.Phase == "Ended")
			{
				relocator.PanToLocation(PanToMenu);
				GarageManager.instance.TutorialManager.SpecialColliderPressed(false);				
			}
		}
		// Returns false for every touch.
		return false;
	}
}
