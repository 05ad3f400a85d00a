using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The windows of the match's end (scene objects that RaceHud blanked): the pause menu (its
		// pause button on the HUD; resume, exit and tutorial buttons on the overlay) and the
		// scoreboard (hidden shade and window, the stat line template, the MVP and untouchable
		// tags, the garage button and the XP bar), with their sounds and the messages their UI
		// items send.
		static void RaceMatchEnd(SceneManager scene)
		{
			// The garage's car prefabs exist before the race's cars read GarageCarData, so that the
			// garage the match goes back to finds its bodies in that asset.
			GaragePrefabs();
			PauseMenu pause = scene.PauseMenu;
			Transform overlay = pause.transform.Find("backgroundContainer");
			foreach (string button in new[] { "pauseButton", "resumeButton", "exitButton", "tutorialButton" })
			{
				GameObject item = pause.transform.Find(button).gameObject;
				Sound(item, SoundData.Catagory_Sound.CatagoryEnum.EssentialSFX).EssentialSFXCatagory = SoundData.Catagory_EssentialSFX.CatagoryEnum.SingleTap;
				if (button != "pauseButton")
					item.transform.parent = overlay;
			}

			EndGameWindow window = scene.Scoreboard;
			window.DamageDealt_ID = 101;
			window.CarsDestroyed_ID = 102;
			window.WinArena_ID = 103;
			window.WinRace_ID = 104;
			window.SilverCoins_ID = 105;
			window.GoldCoins_ID = 106;
			window.ShadeMask.SetActive(false);
			window.Background.SetActive(false);
			Derby(window.Background, SoundData.Catagory_Derby.CatagoryEnum.ScoreboardWindowDisplay);
			window.Background.AddComponent<BoxCollider>();
			window.Background.AddComponent<tk2dUIItem>().OnClick += () => window.gameObject.SendMessage("OnBackgroundClick");
			window.StatsTemplate.AddComponent<tk2dTextMesh>();
			Derby(window.StatsTemplate, SoundData.Catagory_Derby.CatagoryEnum.MetalStamp);
			foreach (tk2dBaseSprite tag in new[] { window.MVP_Tag, window.Untouchable_Tag })
			{
				Derby(tag.gameObject, SoundData.Catagory_Derby.CatagoryEnum.MetalStamp2);
				tag.gameObject.SetActive(false);
			}
			GameObject garage = window.GarageButton;
			garage.SetActive(false);
			garage.AddComponent<BoxCollider>();
			Derby(garage, SoundData.Catagory_Derby.CatagoryEnum.MetalStamp);
			garage.AddComponent<tk2dUIItem>().OnClickUIItem += item => window.gameObject.SendMessage("OnGarageButtonClick", item);

			// The XP bar: its level number and its filling, full width at the start.
			window.XP_Bar = Add<ScoreboardXPBar>("XP_Bar", window.gameObject);
			window.XP_Bar.LevelText = Add<tk2dTextMesh>("LevelText", window.XP_Bar.gameObject);
			window.XP_Bar.Filling = Add<tk2dClippedSprite>("Filling", window.XP_Bar.gameObject);
			Sound(window.XP_Bar.gameObject, SoundData.Catagory_Sound.CatagoryEnum.Derby);
		}

		static void Derby(GameObject owner, SoundData.Catagory_Derby.CatagoryEnum sound)
		{
			Sound(owner, SoundData.Catagory_Sound.CatagoryEnum.Derby).DerbyCatagory = sound;
		}
	}
}
