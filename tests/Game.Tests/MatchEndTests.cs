using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.Race;

namespace Game.Tests
{
	public class MatchEndTests
	{
		// A race on map 1, the app launched before (the loading screen then waits for a touch),
		// with saved XP, the player's body and glove tiers, the tier of the other parts (paint,
		// skid, hidden light) and the store's power glove.
		static void StartRace(GameRun run, int body = 0, int glove = 0, bool powerGlove = false, int xp = 0, int parts = 0)
		{
			Start(run, 3, 5.5f, ("First_Run", 0), ("xp", xp), ("GCC_body", body), ("GCC_glove", glove), ("GCC_texture", parts),
				("GCC_skid", parts), ("GCC_hiddenlight", parts), ("Store_NitroPowerGlove", powerGlove ? 1 : 0));
		}

		// The player picks up a road coin, jumps ahead of every AI car and lands in the arena.
		static void CoinJumpFirstAndLand()
		{
			CarInfo player = PlayerCar();
			EngineHost.Contact(All<PickupItem>().First(p => p.Type == PickupItem.ItemType.SingleCoin).gameObject, player.gameObject);
			foreach (CarInfo car in AICars())
				car.transform.position = new Vector3(car.transform.position.x, car.transform.position.y, player.transform.position.z - 30);
			EngineHost.Frame();
			EngineHost.Contact(Player.Find("DragJump"), player.gameObject);
			EngineHost.Wait(1.1f);
			player.transform.position = new Vector3(0, 0.5f, Scenes.ArenaZ - 40);
			EngineHost.Contact(Player.Find("ArenaRegion"), player.gameObject);
			EngineHost.Frame();
		}

		// The scoreboard's stat lines, in the order they were shown (the clones stay, faded out).
		static string[] StatLines()
		{
			return EngineHost.SceneObjects.Where(o => o.name == "StatsTemplate(Clone)").Select(o => o.GetComponent<tk2dTextMesh>().text).ToArray();
		}

		static float Stash(string key) { return EncryptedPlayerPrefs.GetFloat("stash_collectable_" + key); }

		static int Stat(string key) { return EncryptedPlayerPrefs.GetInt("statistics_" + key); }

		// From 900 XP, body tier 3, the other parts at tier 3 and a tier-3 power glove (50 a
		// punch): a road coin, first at the jump (+50 silvers), one AI falls out, the player wrecks
		// the other three (300 damage, 3 kills) unhit. MVP (300 ≥ 250) adds 1 silver and, on body
		// tier 3, MakeItTurbo (100 silvers); the win from first place with every part at tier 3,
		// Deadeye (100 silvers); untouchable 5 golds. XP 51 (coins) + 50 (first in the arena) + 150 (damage)
		// + 300 (kills) + 200 (last car standing): 1651, level 2.
		[Fact]
		public void WonMatchStashesItsRewardsShowsTheScoreboardAndTheGarageCreditsThem()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run, 3, 3, true, 900, 3);
				CoinJumpFirstAndLand();
				CarInfo[] ai = AICars();
				for (int i = 0; i < 4; i++)
					Fall(ai[3]);
				foreach (CarInfo car in ai.Take(3))
				{
					Punch(car);
					Punch(car);
				}
				Assert.Equal(new[] { 252f, 5f }, new[] { Stash("coins"), Stash("diamonds") });
				Assert.Equal(2, EncryptedPlayerPrefs.GetInt("stash_achievement_count"));
				Assert.Equal(AchievementId.MakeItTurbo, EncryptedPlayerPrefs.GetInt("stash_achievements_index0"));
				Assert.Equal(AchievementId.Deadeye, EncryptedPlayerPrefs.GetInt("stash_achievements_index1"));
				Assert.Equal(1651, EncryptedPlayerPrefs.GetInt("xp"));
				Assert.Equal(2, EncryptedPlayerPrefs.GetInt("level"));
				Assert.Equal(new[] { 1, 3, 1, 1, 1, 51 }, new[] { "AIMatches", "Kills", "Wins", "MVP", "Untouchable", "CoinsCollected" }.Select(Stat));
				Assert.Equal(4, PlayerPrefs.GetInt("Garage_CompletedRace"));

				// 2 s later the scoreboard; the XP bar adds 150 + 300 + 200 + 50 from 900/1000 and
				// rolls over to level 2 at 600/1000.
				EngineHost.Wait(1.9f);
				Assert.False(Player.Find("Scoreboard/Background").activeSelf);
				EngineHost.Wait(0.2f);
				Assert.Equal("You won!", Player.Find("Scoreboard/ResultText").GetComponent<tk2dTextMesh>().text);
				Assert.True(Player.Find("Scoreboard/Background").activeSelf);
				ScoreboardXPBar bar = SceneManager.instance.Scoreboard.XP_Bar;
				Assert.Equal("1", bar.LevelText.text);
				Assert.Equal(0.9f, bar.Filling.ClipRect.width, 2);
				EngineHost.Wait(25);
				Assert.Equal(new[] { "Damage dealt  300", "Cars destroyed  3", "Last car standing", "Drag race won", "Silver  +51" }, StatLines());
				Assert.True(Player.Find("Scoreboard/MVP_Tag").activeSelf);
				Assert.True(Player.Find("Scoreboard/Untouchable_Tag").activeSelf);
				Assert.Equal("2", bar.LevelText.text);
				Assert.Equal(0.6f, bar.Filling.ClipRect.width, 2);

				// The garage button: achievements saved, the loading screen (the app's first, so it
				// waits for a touch), then the garage credits the stash 2 s in, with the banner.
				Assert.True(Player.Tap("GarageButton"));
				Assert.Equal(1f, EncryptedPlayerPrefs.GetFloat("achievement_P_" + AchievementId.MakeItTurbo));
				EngineHost.Frame();
				Assert.Equal(1, Application.loadedLevel);
				EngineHost.Wait(0.5f);
				Assert.True(Player.Tap("BackGround"));
				EngineHost.Wait(0.5f);
				Assert.Equal(2, Application.loadedLevel);
				Assert.Equal(1000, MetaGame.instance.Silvers);
				EngineHost.Wait(2);
				Assert.Equal(1252, MetaGame.instance.Silvers);
				Assert.Equal(5, MetaGame.instance.Golds);
				Assert.Equal(0f, Stash("coins"));
				EngineHost.Wait(1);
				Assert.Equal("Make it Turbo", EngineHost.SceneObjects.Select(o => o.GetComponent<GarageAchievementItem>()).Single(b => b).Title.text);
				NoException();
			}
		}

		// DadsGoodWhisky one kill short of its tier (10 kills): the wreck of the last AI car wins
		// the match and the tier, and that match's stash holds the tier and its 100 silvers.
		[Fact]
		public void WinningWreckStashesTheAchievementItWinsWithItsMatch()
		{
			using (GameRun run = new GameRun())
			{
				// Tier 3 (25) with the power glove: two punches wreck a car.
				Start(run, 3, 5.5f, ("GCC_glove", 3), ("Store_NitroPowerGlove", 1), ("achievement_P_" + AchievementId.DadsGoodWhisky, 9f));
				JumpAndLand(PlayerCar());
				CarInfo[] ai = AICars();
				for (int i = 0; i < 4; i++)
					foreach (CarInfo car in ai.Skip(1))
						Fall(car);
				Punch(ai[0]);
				Punch(ai[0]);
				Assert.Equal(1, EncryptedPlayerPrefs.GetInt("stash_achievement_count"));
				Assert.Equal(AchievementId.DadsGoodWhisky, EncryptedPlayerPrefs.GetInt("stash_achievements_index0"));
				Assert.Equal(100f, Stash("coins"));
				NoException();
			}
		}

		// The player falls out (4 falls of 25) after a road coin and first place at the jump: a loss
		// stashes the 51 collected silvers only (damaged, so no untouchable) and saves a played
		// match; the scoreboard says so. Pausing is refused once the scoreboard plays.
		[Fact]
		public void LostMatchStashesTheCollectedCoinsAndPauseIsRefusedOnTheScoreboard()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run);
				CoinJumpFirstAndLand();
				for (int i = 0; i < 4; i++)
					Fall(PlayerCar());
				Assert.Equal(new[] { 51f, 0f }, new[] { Stash("coins"), Stash("diamonds") });
				Assert.Equal(101, EncryptedPlayerPrefs.GetInt("xp"));
				Assert.Equal(new[] { 1, 0, 0, 0, 0, 51 }, new[] { "AIMatches", "Kills", "Wins", "MVP", "Untouchable", "CoinsCollected" }.Select(Stat));
				EngineHost.Wait(1);
				Assert.Equal("You lost", Player.Find("Scoreboard/ResultText").GetComponent<tk2dTextMesh>().text);

				Assert.True(Player.Tap("pauseButton"));
				EngineHost.PressKey(KeyCode.Escape);
				EngineHost.Frame();
				Assert.Equal(1, Time.timeScale);
				Assert.False(SceneManager.instance.PauseMenu.isDisplayed);
				EngineHost.Wait(10);
				Assert.Equal(new[] { "Drag race won", "Silver  +51" }, StatLines());
				Assert.False(Player.Find("Scoreboard/MVP_Tag").activeSelf);
				Assert.False(Player.Find("Scoreboard/Untouchable_Tag").activeSelf);
				Assert.True(Player.Find("GarageButton").activeSelf);
				NoException();
			}
		}

		// The XP bar's AddXP run frame by frame to its end: the levels it shows on the way.
		static List<string> AddXP(ScoreboardXPBar bar, float xp)
		{
			List<string> levels = new List<string> { bar.LevelText.text };
			IEnumerator add = bar.AddXP(xp);
			while (add.MoveNext())
			{
				EngineHost.Frame();
				if (levels.Last() != bar.LevelText.text)
					levels.Add(bar.LevelText.text);
			}
			return levels;
		}

		// The scoreboard's XP bar from 900 of level 1's 1000 XP, the next levels 500 XP wide: 300
		// XP rolls over to 200 of level 2's 500; 1100 more goes through level 3 to 300 of level
		// 4's 500. The counting sound stops with the bar.
		[Fact]
		public void XPBarRollsOverOneLevelAtATimeIntoEachLevelsRangeAndStopsCounting()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run, xp: 900);
				GeneralSettings.Instance.Experience.LevelIncrement = 500;
				ScoreboardXPBar bar = SceneManager.instance.Scoreboard.XP_Bar;
				Assert.Equal(new[] { "1", "2" }, AddXP(bar, 300));
				Assert.InRange(bar.Filling.ClipRect.width, 0.39f, 0.41f);
				Assert.False(bar.audio.isPlaying);
				Assert.Equal(new[] { "2", "3", "4" }, AddXP(bar, 1100));
				Assert.InRange(bar.Filling.ClipRect.width, 0.59f, 0.61f);
				Assert.False(bar.audio.isPlaying);
				NoException();
			}
		}

		// A skipped scoreboard played again on its window skips again: the garage button at once.
		[Fact]
		public void ScoreboardPlayedAgainSkipsAgain()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run);
				CoinJumpFirstAndLand();
				for (int i = 0; i < 4; i++)
					Fall(PlayerCar());
				EndGameWindow window = SceneManager.instance.Scoreboard;
				for (int play = 0; play < 2; play++)
				{
					if (play == 1)
						window.PlayScoreboard(false, 0, 0, false, true, 51, 0, false, false);
					EngineHost.Wait(2);
					Assert.False(window.GarageButton.activeSelf);
					Assert.True(Player.Tap("Scoreboard/Background"));
					Assert.True(window.GarageButton.activeSelf);
				}
				NoException();
			}
		}

		// A scoreboard item shown by scaling alone, without a fade, stays visible.
		[Fact]
		public void ScoreboardItemShownWithoutFadeIsVisible()
		{
			using (GameRun run = new GameRun())
			{
				run.NewRun();
				tk2dSprite sprite = Scenes.Add<tk2dSprite>("Item");
				EndGameWindowItem item = sprite.gameObject.AddComponent<EndGameWindowItem>();
				Scenes.Set(item, "useNumberCounter", false);
				item.Show(false, false, true, 0.5f, 1, 2);
				EngineHost.Wait(1);
				Assert.Equal(1f, sprite.color.a);
			}
		}

		// Mid-drag: the pause button, Escape and leaving the app each pause (time frozen, overlay
		// shown) and resume brings the race back; the tutorial button shows the four pages, one at
		// a time, and closing it returns to the pause menu; exit leaves for the garage, saving one
		// played match and nothing else.
		[Fact]
		public void PauseMenuPausesShowsTheTutorialAndExitsToTheGarage()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run);
				PauseMenu menu = SceneManager.instance.PauseMenu;
				GameObject overlay = Player.Find("PauseMenu/backgroundContainer");
				Assert.False(overlay.activeSelf);
				Assert.True(Player.Tap("pauseButton"));
				Assert.Equal(0, Time.timeScale);
				Assert.True(overlay.activeSelf);
				float z = PlayerCar().transform.position.z;
				EngineHost.Frames(10);
				Assert.Equal(z, PlayerCar().transform.position.z);
				Assert.True(Player.Tap("resumeButton"));
				Assert.Equal(1, Time.timeScale);
				Assert.False(overlay.activeSelf);

				EngineHost.PressKey(KeyCode.Escape);
				EngineHost.Frame();
				Assert.True(menu.isDisplayed);
				EngineHost.PressKey(KeyCode.Escape);
				EngineHost.Frame();
				Assert.False(menu.isDisplayed);
				EngineHost.Pause(true);
				Assert.Equal(0, Time.timeScale);
				EngineHost.Pause(false);
				Assert.True(menu.isDisplayed);

				Tutorial tutorial = SceneManager.instance.Tutorial;
				Assert.True(Player.Tap("tutorialButton"));
				Assert.False(menu.isDisplayed);
				EngineHost.Wait(0.2f);
				Assert.Equal(0, Time.timeScale);
				foreach (GameObject page in tutorial.DragRacePages.Concat(tutorial.BattleArenaPages))
				{
					Assert.True(page.activeSelf);
					Player.Tap(page == tutorial.BattleArenaPages[1] ? "Tutorial/DoneButton" : "Tutorial/NextButton");
				}
				Assert.True(menu.isDisplayed);
				Assert.Equal(0, Time.timeScale);

				Assert.True(Player.Tap("exitButton"));
				Assert.Equal(1, Time.timeScale);
				EngineHost.Frame();
				Assert.Equal(1, Application.loadedLevel);
				Assert.Equal(2, ScenesComunicator.DestinationSceneIndex);
				Assert.Equal(new[] { 1, 0, 0 }, new[] { "AIMatches", "Wins", "CoinsCollected" }.Select(Stat));
				NoException();
			}
		}

		// Quitting mid-drag after a road coin: one played match saved; the coin is lost.
		[Fact]
		public void QuitMidDragSavesOnePlayedMatchOnly()
		{
			using (GameRun run = new GameRun())
			{
				StartRace(run);
				EngineHost.Contact(All<PickupItem>().First(p => p.Type == PickupItem.ItemType.SingleCoin).gameObject, PlayerCar().gameObject);
				EngineHost.Quit();
				Assert.Equal(new[] { 1, 0 }, new[] { "AIMatches", "CoinsCollected" }.Select(Stat));
				Assert.Equal(0f, Stash("coins"));
				Assert.Contains("GA event: Quit:DragRace:Map1", Log);
				NoException();
			}
		}
	}
}
