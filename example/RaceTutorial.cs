using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The in-race tutorial window, hidden at scale 0 with its background off: its buttons, and
		// its pages, shown one at a time (drag: steer with the thumb, speed up with the paddle;
		// battle: punch, reverse).
		static void RaceTutorial(SceneManager scene, GameObject ui)
		{
			Tutorial tutorial = HudItem<Tutorial>("Tutorial", ui, 0, 0);
			Blank(tutorial);
			tutorial.transform.localScale = Vector3.zero;
			tutorial.BackGround.SetActive(false);
			tutorial.DragRacePages = new[] { Obj("SteerPage", tutorial.gameObject, false), Obj("PaddlePage", tutorial.gameObject, false) };
			tutorial.BattleArenaPages = new[] { Obj("PunchPage", tutorial.gameObject, false), Obj("ReversePage", tutorial.gameObject, false) };
			scene.Tutorial = tutorial;
		}
	}
}
