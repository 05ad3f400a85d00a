using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.OnScreen;

namespace Game.Tests
{
	// The garage tutorial, the NPC helper's messages and the in-race tutorial pages (issue 13).
	public class TutorialTests
	{
		// A new launch straight into the garage; the daily reward box, which holds back the NPC
		// hint while it is open, was taken today.
		static void OpenGarage(GameRun run, Action savedPrefs = null)
		{
			run.Open(2, () =>
			{
				PlayerPrefs.SetString("DailyBonusTime", DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
				if (savedPrefs != null)
					savedPrefs();
			});
			EngineHost.Frames(3);
		}

		static GarageTutorialManager Manager() { return GarageManager.instance.TutorialManager; }

		static int Step() { return PlayerPrefs.GetInt("Tutorial_CurrentTutorialIndex", -1); }

		static string[] EnabledColliders()
		{
			GarageLocationsColliders c = Manager().GarageColliders;
			Collider[] all = { c.PerformaceCollider, c.OptionCollider, c.RaceCollider, c.CustomizationCollider, c.ChallengesCollider,
				c.LeaderboardCollider, c.StoreMenuCollider, c.FuelMenuCollider, c.BackButtonCollider, c.StatsMenuCollider, c.CreditMenuCollider };
			return all.Where(x => x.enabled).Select(x => x.name).ToArray();
		}

		[Fact]
		public void TutorialAdvancesOnlyOnItsExitTapsAndPaysItsGold()
		{
			using (GameRun run = new GameRun())
			{
				OpenGarage(run);
				Assert.Equal(0, Step());
				Assert.Equal("Welcome to your garage! Let me show you around.", Manager().MessegeText.text);
				Assert.True(Manager().SkipButton.gameObject.activeInHierarchy);
				Assert.Empty(EnabledColliders());
				Assert.False(Player.Tap("FuelButton"));

				Assert.True(Player.Tap("NextButton"));
				Assert.Equal(1, Step());
				Assert.Equal(new[] { "FuelButton" }, EnabledColliders());
				Assert.True(Player.Find("FuelPointer").activeInHierarchy);
				Assert.False(Manager().NextButton.gameObject.activeInHierarchy);

				Assert.True(Player.Tap("FuelButton"));
				Assert.Equal(2, Step());
				Assert.Equal(5, MetaGame.instance.Golds);
				Assert.True(Player.Tap("BackButton"));
				Assert.Equal(new[] { "CarHotspot" }, EnabledColliders());

				// At the car station one Back press is a plain press and then a back-to-main one:
				// it ends the BackToMain step only, not the next one too.
				Assert.True(Player.Tap("CarHotspot"));
				EngineHost.Wait(1.5f);
				Assert.Equal(4, Step());
				Assert.True(Player.Tap("BackButton"));
				EngineHost.Wait(1.5f);
				Assert.Equal(5, Step());
				Assert.Equal(15, MetaGame.instance.Golds);
				Assert.Equal(new[] { "DoorHotspot" }, EnabledColliders());

				Assert.True(Player.Tap("DoorHotspot"));
				Assert.Equal(1, PlayerPrefs.GetInt("Tutorial_HasCompleted"));
				Assert.False(Manager().windowContents.activeInHierarchy);
				Assert.Contains("CarHotspot", EnabledColliders());
				Assert.Contains("FuelButton", EnabledColliders());
			}
		}

		// A tutorial resumed after a restart shows its next step and pays it at the tutorial's
		// Start, which may come before the gold counter's own Start; Back goes on from there.
		[Fact]
		public void ResumedTutorialPaysItsStepAndGoesOn()
		{
			using (GameRun run = new GameRun())
			{
				OpenGarage(run, () => PlayerPrefs.SetInt("Tutorial_CurrentTutorialIndex", 1));
				Assert.Equal(2, Step());
				Assert.Equal(5, PlayerPrefs.GetInt("diamonds"));
				EngineHost.Wait(4);
				Assert.Equal("5", Text("Golds/Count"));
				Assert.True(Player.Tap("BackButton"));
				Assert.Equal(3, Step());
			}
		}

		// The tutorial hidden and shown again: one Next press goes one step on.
		[Fact]
		public void NextGoesOneStepAfterTheTutorialIsShownAgain()
		{
			using (GameRun run = new GameRun())
			{
				OpenGarage(run);
				Manager().gameObject.SetActive(false);
				Manager().gameObject.SetActive(true);
				Assert.True(Player.Tap("NextButton"));
				Assert.Equal(1, Step());
			}
		}

		[Fact]
		public void SkipEndsTheTutorialForGood()
		{
			using (GameRun run = new GameRun())
			{
				OpenGarage(run);
				Assert.True(Player.Tap("SkipButton"));
				EngineHost.Frame();
				Assert.Equal(1, PlayerPrefs.GetInt("Tutorial_HasSkipped"));
				Assert.False(Manager().windowContents.activeInHierarchy);
				Assert.Contains("FuelButton", EnabledColliders());

				OpenGarage(run);
				Assert.False(Manager().windowContents.activeInHierarchy);
				Assert.Equal(0, Step());
				Assert.Equal(0, MetaGame.instance.Golds);
			}
		}

		[Fact]
		public void FirstPlayHintShowsOnceAndTheMaskClosesIt()
		{
			using (GameRun run = new GameRun())
			{
				OpenGarage(run);
				NPCMsgManager npc = GarageManager.instance.NPCHelperMsg;
				EngineHost.Wait(2.5f);
				Assert.True(npc.gameObject.activeSelf);
				Assert.Equal("Hi, I am your mechanic! Win races to earn coins and upgrade your car.", npc.MessegeText.text);
				Assert.Equal(0, PlayerPrefs.GetInt("Garage_FirstPlayGame"));
				Assert.True(Player.Tap("mask"));
				Assert.False(npc.gameObject.activeSelf);

				OpenGarage(run);
				EngineHost.Wait(2.5f);
				Assert.False(GarageManager.instance.NPCHelperMsg.gameObject.activeSelf);
			}
		}

		// Race XP waiting in the stash reaches level 3, body 1's LevelRequirement, after the
		// first-play hint was closed; closing the window again clears IsWindowOpened (OnDisable).
		[Fact]
		public void ReachingACarsLevelShowsItsUnlockMessage()
		{
			using (GameRun run = new GameRun())
			{
				OpenGarage(run, () => PlayerPrefs.SetFloat("stash_collectable_xp", 2500));
				NPCMsgManager npc = GarageManager.instance.NPCHelperMsg;
				EngineHost.Wait(2.5f);
				Assert.True(Player.Tap("mask"));
				EngineHost.Wait(3);
				Assert.Equal(3, MetaGame.instance.Level);
				Assert.Equal(NPCHelperMsgState.UnlockMuscleCar, MetaGame.instance.NPChelperState);
				Assert.Equal("New level! The muscle car is unlocked.", npc.MessegeText.text);
				Assert.True(npc.IsWindowOpened);
				Assert.True(Player.Tap("mask"));
				Assert.False(npc.IsWindowOpened);
			}
		}

		// A first race left as its drag pages open, and come back to: closing the pages and then
		// the pause menu lets the race run on, with no freeze left pending.
		[Fact]
		public void PagesClosedAfterAPauseLeaveNoFreezeBehind()
		{
			using (GameRun run = new GameRun())
			{
				Player.NewRun(run.PrefsFile);
				EngineHost.Boot(3);
				EngineHost.Frames(2);
				EngineHost.Pause(true);
				EngineHost.Pause(false);
				Assert.True(Player.Tap("NextButton"));
				Assert.True(Player.Tap("DoneButton"));
				Assert.True(Player.Tap("resumeButton"));
				EngineHost.Frames(30);
				Assert.Equal(1f, Time.timeScale);
			}
		}

		// A first race: the drag pages open as the player's car is spawned and freeze time; Next
		// steps to the last page, where Done closes them and time runs again.
		[Fact]
		public void DragPagesFreezeTimeUntilDone()
		{
			using (GameRun run = new GameRun())
			{
				Player.NewRun(run.PrefsFile);
				EngineHost.Boot(3);
				EngineHost.Frames(2);
				Tutorial tutorial = SceneManager.instance.Tutorial;
				EngineHost.Wait(0.2f);
				Assert.Equal(0f, Time.timeScale);
				Assert.True(tutorial.DragRacePages[0].activeSelf);
				Assert.True(Player.Tap("NextButton"));
				Assert.False(tutorial.DragRacePages[0].activeSelf);
				Assert.True(tutorial.DragRacePages[1].activeSelf);
				Assert.False(tutorial.NextButton.gameObject.activeSelf);
				Assert.True(Player.Tap("DoneButton"));
				Assert.Equal(1f, Time.timeScale);
				EngineHost.Wait(1);
				Assert.False(tutorial.BackGround.activeSelf);
				Assert.False(tutorial.DragRacePages[1].activeSelf);
			}
		}
	}
}
