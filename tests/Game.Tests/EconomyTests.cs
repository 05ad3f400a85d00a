using System;
using System.Globalization;
using System.Threading;
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.OnScreen;

namespace Game.Tests
{
	// Profile, XP and counters (issue 14), fuel (issue 8), timed rewards (issue 9). Time away is
	// given as saved timestamps, as the game keeps them: local time in invariant-culture text.
	public class EconomyTests
	{
		static string Ago(double seconds)
		{
			return DateTime.Now.AddSeconds(-seconds).ToString(CultureInfo.InvariantCulture);
		}

		// Issue 14 ---------------------------------------------------------------------------

		// MetaGame's setters: currency below 0 is stored as 0, Level takes the absolute value and
		// raises LevelGain only going up, XP's gain is worked out before the absolute value, fuel
		// is capped; every value is saved under its key and read back by the next launch.
		[Fact]
		public void ProfileSettersClampRaiseTheirEventsAndSave()
		{
			using (GameRun run = new GameRun())
			{
				Player.NewRun(run.PrefsFile);
				MetaGame meta = MetaGame.instance;
				string events = "";
				meta.Delegate_SilverChange += (o, n) => events += " silver " + o + ">" + n;
				meta.Delegate_LevelGain += level => events += " level " + level;
				meta.Delegate_XPGain += gain => events += " xp " + gain;
				meta.Silvers = -5;
				meta.Level = -3;
				meta.Level = 2;
				meta.XP = 30;
				meta.XP = -5;
				meta.Fuel = 7;
				Assert.Equal(" silver 1000>0 level 3 xp 30", events);

				Player.NewRun(run.PrefsFile);
				meta = MetaGame.instance;
				Assert.Equal(new[] { 0, 2, 5, 5 }, new[] { meta.Silvers, meta.Level, meta.XP, meta.Fuel });
				Assert.Equal(new[] { 0, 2, 5, 5 }, new[] { PlayerPrefs.GetInt("coins"), PlayerPrefs.GetInt("level"), PlayerPrefs.GetInt("xp"), PlayerPrefs.GetInt("fuel") });
			}
		}

		// 980 XP plus 40 from the stash crosses into level 2: the level is saved, the garage bar
		// shows "2" and keeps the 20 XP over the line (0.02 of the bar) after its level-up pause.
		[Fact]
		public void XpCrossingALevelLeavesTheRemainderOnTheBar()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() =>
				{
					PlayerPrefs.SetInt("xp", 980);
					PlayerPrefs.SetFloat("stash_collectable_xp", 40);
				});
				ExperienceBar bar = GarageManager.instance.ExperienceBar;
				Assert.Equal(0.98f, bar.Progress, 3);
				EngineHost.Wait(5);
				Assert.Equal(2, PlayerPrefs.GetInt("level"));
				Assert.Equal("2", bar.levelText.text);
				Assert.Equal(0.02f, bar.Progress, 3);
			}
		}

		[Fact]
		public void CountersCountToTheNewBalanceWithTheirSound()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() =>
				{
					PlayerPrefs.SetInt("diamonds", 4);
					PlayerPrefs.SetFloat("stash_collectable_coins", 100);
				});
				Assert.Equal("1000", Text("Silvers/Count"));
				Assert.Equal("4", Text("Golds/Count"));
				EngineHost.Wait(2.5f);
				AudioSource sound = Player.Find("Silvers").GetComponent<AudioSource>();
				Assert.Equal("Essential_CashEarned", sound.clip.name);
				Assert.True(sound.isPlaying);
				EngineHost.Wait(4);
				Assert.Equal("1100", Text("Silvers/Count"));
			}
		}

		// A counter hidden while its balance changes shows the new balance once it is shown again.
		[Fact]
		public void HiddenCountersCatchUpWhenShownAgain()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() => PlayerPrefs.SetInt("diamonds", 4));
				Player.Find("Silvers").SetActive(false);
				Player.Find("Golds").SetActive(false);
				MetaGame.instance.Silvers += 100;
				MetaGame.instance.Golds += 6;
				Player.Find("Silvers").SetActive(true);
				Player.Find("Golds").SetActive(true);
				EngineHost.Wait(4);
				Assert.Equal("1100", Text("Silvers/Count"));
				Assert.Equal("10", Text("Golds/Count"));
			}
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void BuildLabelAndFrameRateShowOnlyWhenTheirFlagsAreOn(bool on)
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() => GameInfo.Instance.ShowBuildVersion = GameInfo.Instance.ShowFPS = on);
				EngineHost.Wait(1);
				Assert.Equal(on, Shown("BuildName"));
				Assert.Equal(on, Shown("FPS"));
				if (on)
				{
					Assert.Equal("1.0", Text("BuildName"));
					Assert.Equal("60.00 FPS", Text("FPS_Text"));
				}
			}
		}

		// Issue 8 ----------------------------------------------------------------------------

		// In the garage the saved countdown runs in game time; at 0 one unit comes back, the bar
		// fills to fuel/5 and the window shows the next 1200 s countdown as minutes : seconds.
		[Fact]
		public void FuelComesBackWhenTheCountdownEnds()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() =>
				{
					PlayerPrefs.SetInt("fuel", 3);
					PlayerPrefs.SetFloat("fuelLastRefillTimer", 2);
				});
				Fuel fuel = GarageManager.instance.Fuel;
				Assert.Equal(0.6f, fuel.Progress, 3);
				EngineHost.Wait(2.5f);
				Assert.Equal(4, PlayerPrefs.GetInt("fuel"));
				Assert.Equal(0.8f, fuel.Progress, 3);
				Assert.InRange(Fuel.TimeleftToRefill, 1198, 1200);

				Tap("FuelButton");
				Assert.Equal("Next fuel in", Text("TimerLabel"));
				Assert.Matches("^19 : 5[89]$", Text("Timer"));
			}
		}

		// Away 2700 s with 600 s left on the saved countdown: 600 + 1200 give two units, and 900 s
		// of the next 1200 have passed.
		[Fact]
		public void TimeAwayIsCreditedOnEnteringTheGarage()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() =>
				{
					PlayerPrefs.SetInt("fuel", 2);
					PlayerPrefs.SetFloat("fuelLastRefillTimer", 600);
					PlayerPrefs.SetString("lastFuelTimeStamp", Ago(2700));
				});
				Assert.Equal(4, MetaGame.instance.Fuel);
				Assert.InRange(Fuel.TimeleftToRefill, 298, 300);
			}
		}

		// A pause saves the countdown; the resume credits the time away by the same rule. The pause
		// time is kept in memory from the wall clock, so the time away here is real: 1.3 s past a
		// countdown of at most 1.2 s gives a unit.
		[Fact]
		public void TimeAwayIsCreditedOnResume()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() =>
				{
					PlayerPrefs.SetInt("fuel", 3);
					PlayerPrefs.SetFloat("fuelLastRefillTimer", 1.2f);
				});
				EngineHost.Pause(true);
				Assert.Equal(Fuel.TimeleftToRefill, PlayerPrefs.GetFloat("fuelLastRefillTimer"));
				System.Threading.Thread.Sleep(1300);
				EngineHost.Pause(false);
				Assert.Equal(4, MetaGame.instance.Fuel);
				Assert.InRange(Fuel.TimeleftToRefill, 1190, 1200);
			}
		}

		// Six hours away fill the tank to its cap, 5 or 15 once upgraded; the bar is fuel/5 wide.
		[Theory]
		[InlineData(0, 5)]
		[InlineData(1, 15)]
		public void TimeAwayFillsUpToTheCap(int upgraded, int cap)
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() =>
				{
					PlayerPrefs.SetInt("fuel", 2);
					PlayerPrefs.SetInt("Fuel_FuelUpgraded", upgraded);
					PlayerPrefs.SetString("lastFuelTimeStamp", Ago(6 * 3600));
				});
				Assert.Equal(cap, PlayerPrefs.GetInt("fuel"));
				Assert.Equal(cap / 5f, GarageManager.instance.Fuel.Progress, 3);
				Assert.Equal(1200f, Fuel.TimeleftToRefill);
			}
		}

		// The resume a phone sends at the app's start, with no pause before it, has no time away
		// to credit (it used to measure from year 1 and never finish).
		[Fact]
		public void ResumeWithNoPauseBeforeItCreditsNothing()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() => PlayerPrefs.SetInt("fuel", 3));
				float left = Fuel.TimeleftToRefill;
				Thread resume = new Thread(() => EngineHost.Pause(false)) { IsBackground = true };
				resume.Start();
				Assert.True(resume.Join(5000));
				Assert.Equal(3, MetaGame.instance.Fuel);
				Assert.Equal(left, Fuel.TimeleftToRefill);
			}
		}

		// Times saved while the phone was set to the US region are read after it moved to Germany:
		// the fuel and the daily box, saved long ago, are both credited.
		[Fact]
		public void SavedTimesAreReadAfterTheRegionChanges()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			try
			{
				using (GameRun run = new GameRun())
				{
					string saved = new DateTime(2026, 1, 13, 15, 0, 0).ToString(new CultureInfo("en-US"));
					CultureInfo.CurrentCulture = new CultureInfo("de-DE");
					run.OpenGarage(() =>
					{
						PlayerPrefs.SetInt("fuel", 2);
						PlayerPrefs.SetString("lastFuelTimeStamp", saved);
						PlayerPrefs.SetString("DailyBonusTime", saved);
					});
					EngineHost.Wait(0.6f);
					Assert.Equal(5, MetaGame.instance.Fuel);
					Assert.True(GarageManager.instance.DailyReward.Window.activeSelf);
				}
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void RefillTimerText()
		{
			Assert.Equal("02 : 05", GameTools.FormatSecondsToMinutes(125));
		}

		// Fuel button, fill tank, silver: too few silvers gives the "not enough" message; gold,
		// yes: the price is paid and the tank is full.
		[Fact]
		public void FillTheTankWithGold()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() =>
				{
					PlayerPrefs.SetInt("fuel", 1);
					PlayerPrefs.SetInt("coins", 150);
					PlayerPrefs.SetInt("diamonds", 5);
				});
				Tap("FuelButton");
				Tap("FillTankButton");
				Tap("BuyWithSilverButton");
				Assert.Equal("You do not have enough coins.", Text("MessegeWindow/MessegeText"));
				Assert.False(Shown("MessegeWindow/YesButton"));
				Tap("MessegeWindow/OkButton");

				Tap("BuyWithGoldButton");
				Assert.Equal("Fill the tank?", Text("MessegeWindow/MessegeText"));
				Tap("MessegeWindow/YesButton");
				Assert.Equal(new[] { 150, 3, 5 }, new[] { PlayerPrefs.GetInt("coins"), PlayerPrefs.GetInt("diamonds"), PlayerPrefs.GetInt("fuel") });
				Assert.False(Shown("FuelCurrencyWindow"));
				Assert.False(Shown("Timer"));
			}
		}

		[Fact]
		public void FillTheTankWithAVideo()
		{
			using (GameRun run = new GameRun())
			{
				run.LaunchToGarage(() => PlayerPrefs.SetInt("fuel", 1));
				Tap("FuelButton");
				Tap("BuyFuelWindow/FreebiesButton");
				Assert.Equal("Watch a video to fill the tank?", Text("MessegeWindow/MessegeText"));
				Tap("MessegeWindow/YesButton");
				Assert.Equal(5, PlayerPrefs.GetInt("fuel"));
			}
		}

		// With infinite fuel the gauge shows its sign for the bar, the fuel button opens nothing,
		// the race confirmation says the fuel is unlimited and a confirmed race spends nothing.
		[Fact]
		public void InfiniteFuelIsNeverSpent()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() =>
				{
					PlayerPrefs.SetInt("fuel", 3);
					PlayerPrefs.SetInt("Store_NitroInfiniteFuel", 1);
				});
				Assert.True(Shown("Fuel/InfiniteFuel"));
				Assert.False(Shown("Fuel/fillingBar"));
				Tap("FuelButton");
				Assert.False(GarageManager.instance.IsBuyFuelWindowOpened);
				Tap("DoorHotspot");
				EngineHost.Wait(1.5f);
				Tap("Map1");
				Assert.Equal("Start the race? Your fuel is unlimited.", Text("RaceConfirmationWindow/MessegeText"));
				Assert.False(Player.Find("MapSelector/FuelIcon").activeSelf);
				Tap("RaceConfirmationWindow/OkButton");
				EngineHost.Wait(2);
				Assert.Equal(1, Application.loadedLevel);
				Assert.Equal(3, PlayerPrefs.GetInt("fuel"));
			}
		}

		// Android back with the currency choice open closes the whole window; the next time the
		// window opens, one Back closes it (not the already hidden currency choice).
		[Fact]
		public void BackAfterAForcedBackClosesTheWindow()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() => PlayerPrefs.SetInt("fuel", 1));
				Tap("FuelButton");
				Tap("FillTankButton");
				EngineHost.PressKey(KeyCode.Escape);
				EngineHost.Frames(2);
				Assert.False(GarageManager.instance.IsBuyFuelWindowOpened);
				Tap("MessegeWindow/NoButton");

				Tap("FuelButton");
				GarageManager.instance.Back();
				Assert.False(GarageManager.instance.IsBuyFuelWindowOpened);
			}
		}

		// Issue 9 ----------------------------------------------------------------------------

		// Shown 25 h ago: the box shows 0.5 s into the garage; a tap opens it and about 3.5 s
		// later the rolled amount (silver or gold) is credited and the window hides.
		[Fact]
		public void DailyBoxAfter25HoursCreditsTheRolledAmount()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() => PlayerPrefs.SetString("DailyBonusTime", Ago(25 * 3600)));
				DailyReward reward = GarageManager.instance.DailyReward;
				EngineHost.Wait(0.6f);
				Assert.True(reward.Window.activeSelf);
				Assert.True(reward.IsMenuOpened);
				Assert.InRange((DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("DailyBonusTime"))).TotalSeconds, 0, 5);

				Tap("BoxCollider");
				EngineHost.Wait(1.5f);
				string silver = reward.SilverRewardText.text, gold = reward.GoldRewardText.text;
				Assert.NotEqual(silver == "", gold == "");
				EngineHost.Wait(2.5f);
				Assert.False(reward.Window.activeSelf);
				Assert.False(reward.IsMenuOpened);
				int credited = silver != "" ? PlayerPrefs.GetInt("coins") - 1000 : PlayerPrefs.GetInt("diamonds");
				Assert.Equal(silver + gold, credited.ToString());
				Assert.InRange(credited, silver != "" ? 10 : 1, silver != "" ? 99 : 9);
				Assert.False(Player.Tap("BoxCollider"));
			}
		}

		[Fact]
		public void DailyBoxNotShownAfter23Hours()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() => PlayerPrefs.SetString("DailyBonusTime", Ago(23 * 3600)));
				EngineHost.Wait(1);
				Assert.False(GarageManager.instance.DailyReward.Window.activeSelf);
				Assert.False(Player.Tap("BoxCollider"));
			}
		}

		static WatchVideoItem OpenFreebies()
		{
			Tap("StoreButton/FreebiesButton");
			EngineHost.Wait(0.5f);
			return GarageManager.instance.StorePopUp.ContentContainer.GetComponentInChildren<WatchVideoItem>();
		}

		// With an ad ready: a tap on the store's video freebie shows the video; once it has been
		// watched, one gold is credited and the item waits 24 h.
		[Fact]
		public void VideoFreebieGivesGoldAndStartsTheDayCountdown()
		{
			using (GameRun run = new GameRun())
			{
				run.LaunchToGarage();
				WatchVideoItem item = OpenFreebies();
				Assert.Equal("Watch a video for 1 gold", item.TimerText.text);
				Assert.True(item.Button.SimulateTap());
				EngineHost.Wait(0.5f);
				Assert.Equal(1, PlayerPrefs.GetInt("diamonds"));
				Assert.Equal(1, PlayerPrefs.GetInt("Store_NitroWatchVideo"));
				Assert.Equal(86400f, PlayerPrefs.GetFloat("RemainingTimeToUnlockReward"));
				Assert.Equal("23:59:59", item.TimerText.text);
				Assert.False(item.Button.collider.enabled);
			}
		}

		// Left 2 h ago with 2 h 5 s to go: the store shows the last seconds, then offers the video
		// again.
		[Fact]
		public void VideoFreebieCountdownCarriesOverAndEnds()
		{
			using (GameRun run = new GameRun())
			{
				run.LaunchToGarage(() =>
				{
					PlayerPrefs.SetInt("Store_NitroWatchVideo", 1);
					PlayerPrefs.SetFloat("RemainingTimeToUnlockReward", 7205);
					PlayerPrefs.SetString("lastSavedViewTimestamp", Ago(7200));
				});
				WatchVideoItem item = OpenFreebies();
				Assert.StartsWith("00:00:0", item.TimerText.text);
				Assert.False(item.Button.collider.enabled);
				EngineHost.Wait(6);
				Assert.True(item.Button.collider.enabled);
				Assert.Equal(0, PlayerPrefs.GetInt("Store_NitroWatchVideo"));
				Assert.Equal("Watch a video for 1 gold", item.TimerText.text);
			}
		}

		// The first Facebook login at the options table: one gold after the coin's flight, and the
		// reward is saved as given; logging out and in again pays nothing.
		[Fact]
		public void FirstFacebookLoginAddsOneGold()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage();
				TapAndWait("OptionsHotspot");
				TapAndWait("SocialFlag", 1);
				Assert.Equal(0, MetaGame.instance.Golds);
				Assert.Equal(1, PlayerPrefs.GetInt("Garage_FacebookReward"));
				EngineHost.Wait(1.5f);
				Assert.Equal(1, PlayerPrefs.GetInt("diamonds"));
				TapAndWait("SocialFlag", 0);
				TapAndWait("SocialFlag", 3);
				Assert.True(FB.IsLoggedIn);
				Assert.Equal(1, PlayerPrefs.GetInt("diamonds"));
			}
		}
	}
}
