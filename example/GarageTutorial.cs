using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The garage tutorial's window (hidden until a step shows it, its text and buttons inside),
		// a hidden pointer for each step that waits for a tap (none for Next steps), and the NPC
		// helper's messages.
		static void GarageTutorial(GarageManager garage)
		{
			GarageTutorialManager tutorial = garage.TutorialManager;
			GameObject window = tutorial.windowContents;
			window.SetActive(false);
			foreach (Component part in new Component[] { tutorial.MessegeText, tutorial.NextButton, tutorial.SkipButton, tutorial.HideButton })
				part.transform.parent = window.transform;
			foreach (TutorialInstruction step in TutorialMessages.Instance.TutorialInstructions)
				tutorial.AllPointers.Add(step.ExitEvent == EExitEvent.Next ? null : Obj(step.Name + "Pointer", window, false));
			garage.NPCHelperMsg.NPCHelperMsgAsset = Resources.Load<NPCHelperMessages>("CustomAssets/NPCHelperMessages");
		}
	}
}
