using System;
using System.Linq;
using ELAN;
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.OnScreen;

namespace Game.Tests
{
	public class ServicesTests
	{
		[Theory]
		[InlineData(2, 0, false)]
		[InlineData(3, 0, true)]
		[InlineData(3, 1, false)]
		public void InterstitialFromTheFourthVisitUnlessAdsRemoved(int visits, int adsRemoved, bool requested)
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() =>
				{
					PlayerPrefs.SetInt("CHARTBOOST_GarageVisits", visits);
					PlayerPrefs.SetInt("Store_NitroRemoveAds", adsRemoved);
				});
				EngineHost.Wait(2);
				Assert.Equal(visits + 1, PlayerPrefs.GetInt("CHARTBOOST_GarageVisits"));
				Assert.Equal(requested, run.Log.ToString().Contains("SmartAd: interstitial requested"));
			}
		}

		// Pausing with an empty tank schedules the tank reminder at the saved refill countdown +
		// 4800 s and the inactive-player one at 17:00 two days later (three after 17:00); resuming
		// cancels both.
		[Fact]
		public void PauseSchedulesTheRemindersAndResumeCancelsThem()
		{
			using (GameRun run = new GameRun())
			{
				run.LaunchToGarage(() =>
				{
					PlayerPrefs.SetInt("fuel", 0);
					PlayerPrefs.SetFloat("fuelLastRefillTimer", 900);
				});
				DateTime paused = DateTime.Now;
				EngineHost.Pause(true);
				Assert.Equal(2, ELANManager.Scheduled.Count);
				var tank = ELANManager.Scheduled.Single(n => n.message == "Your fuel tank is full. Time to race!");
				Assert.Equal("Your car is ready", tank.title);
				Assert.InRange((tank.fireDate - paused).TotalSeconds, 5690, 5705);
				var inactive = ELANManager.Scheduled.Single(n => n.message == "We miss you! Your garage is waiting.");
				Assert.InRange(Math.Abs((inactive.fireDate.TimeOfDay - TimeSpan.FromHours(17)).TotalMinutes), 0, 1);
				int days = (inactive.fireDate.Date - paused.Date).Days;
				if (paused.TimeOfDay < new TimeSpan(16, 59, 0))
					Assert.Equal(2, days);
				else if (paused.TimeOfDay >= TimeSpan.FromHours(17))
					Assert.Equal(3, days);

				EngineHost.Pause(false);
				Assert.Empty(ELANManager.Scheduled);
			}
		}

		// Logged out, the leaderboard poster shows its Facebook message; logging in at the options
		// table posts the XP, and the poster lists what the Graph stand-in holds.
		[Fact]
		public void PostedScoreIsListedOnTheLeaderboardPoster()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() => PlayerPrefs.SetInt("xp", 2500));
				Assert.True(Player.Find("FacebookMessage").activeSelf);
				Assert.False(Player.Find("RankTitle").activeSelf);

				TapAndWait("OptionsHotspot", 3);
				TapAndWait("SocialFlag", 0.5f);
				Assert.False(Player.Find("FacebookMessage").activeSelf);
				LeaderboardItem row = Player.Find("LeaderboardPoster").GetComponentsInChildren<LeaderboardItem>(true).Single();
				Assert.Equal(new[] { "1", "Local User", "2500" }, new[] { row.Rank.text, row.PlayerName.text, row.Score.text });
			}
		}

		// Signed in at boot, Play Games gets the XP again on entering the garage; the poster's
		// button opens its leaderboard. The garage's analytics events are logged with their values.
		[Fact]
		public void PlayGamesGetsTheXpOnEnteringTheGarage()
		{
			using (GameRun run = new GameRun())
			{
				run.LaunchToGarage(() => PlayerPrefs.SetInt("xp", 1234));
				Assert.Contains("Social: score 1234 reported to YOUR_LEADERBOARD_ID", run.Log.ToString());

				TapAndWait("PerformanceHotspot", 3);
				TapAndWait("LeaderboardHotspot", 1);
				TapAndWait("GPGS_Leaderboard", 0.1f);
				Assert.Contains("Social: leaderboard UI", run.Log.ToString());
				Assert.Contains("GA event: Player:Info:SilverCoins 1000", run.Log.ToString());
			}
		}
	}
}
