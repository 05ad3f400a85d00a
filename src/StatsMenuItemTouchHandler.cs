/*
 * Opens the linked poster menu when a touch from the Main manager ends on this item.
 */
using UnityEngine;

public class StatsMenuItemTouchHandler : TouchHandler {

	public PosterMenu NextMenu;
	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	public override bool OnTouch(string whichManager , TouchObject touch)
	{
		if(whichManager == "Main" && touch.Phase == "Ended")
		{

            NextMenu.Open();
            GarageManager.instance.TutorialManager.SpecialColliderPressed(false);

		}

		// The base handler still runs for every touch.
		return base.OnTouch(whichManager , touch);
	}

    

}
