using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.OnScreen;

namespace Game.Tests
{
	public class AchievementsTests
	{
		// JetPack's tiers (AchievementData): 10 uses for 100 silvers, 50 for 10 golds.
		const int JetPack = AchievementId.JetPack;

		static GarageAchievementItem[] Banners()
		{
			return EngineHost.SceneObjects.Select(o => o.GetComponent<GarageAchievementItem>()).Where(b => b).ToArray();
		}

		// In the match a boost takes JetPack from its saved 9 to 10: tier 0 unlocks; at the match
		// end its silvers and the tier go to the stash. The next garage credits them 2 s in and
		// shows the tier's banner.
		[Fact]
		public void UnlockedTierIsCreditedInTheGarageWithItsBanner()
		{
			using (GameRun run = new GameRun())
			{
				Player.NewRun(run.PrefsFile);
				PlayerPrefs.SetFloat("achievement_P_0", 9);
				AchievementManager achievements = AchievementManager.Instance;
				achievements.AddProgressToAchievement(JetPack, 1);
				Assert.True(achievements.IsAchievementUnlocked(JetPack, 0));
				Assert.False(achievements.IsAchievementUnlocked(JetPack, 1));
				achievements.AddAchievementRewardsToStash();
				achievements.AddUnlockedAchievementsToStash();
				MetaGame.instance.SaveStashToPersistent();
				achievements.Save();

				run.OpenGarage();
				EngineHost.Wait(2.5f);
				Assert.Equal(1100, MetaGame.instance.Silvers);
				Assert.Empty(Banners());
				EngineHost.Wait(1);
				GarageAchievementItem banner = Assert.Single(Banners());
				Assert.Equal("Jet Pack", banner.Title.text);
				Assert.Equal("Use the boost 10 times", banner.Reason.text);
				Assert.Equal("100", banner.SilverText.text);
				Assert.True(banner.SilverText.gameObject.activeSelf);
				Assert.False(banner.GoldText.gameObject.activeSelf);
				Assert.Equal(GarageAchievementsFeedbackManager.Instance.OpenLocation.position, banner.transform.position);
				EngineHost.Wait(4);
				Assert.Empty(Banners());
				Assert.Equal(0, PlayerPrefs.GetInt("stash_achievement_count"));
			}
		}

		// A tier unlocks once; progress and unlocks saved at the match end reload in the next run;
		// an unknown id is ignored.
		[Fact]
		public void TierUnlocksOnceAndSavedProgressReloads()
		{
			using (GameRun run = new GameRun())
			{
				Player.NewRun(run.PrefsFile);
				PlayerPrefs.SetFloat("achievement_P_0", 9);
				List<int> unlocked = new List<int>();
				AchievementManager.Instance.AchievementUnlockedDelegate += (data, tier) => unlocked.Add(tier);
				AchievementManager.Instance.AddProgressToAchievement(JetPack, 1);
				AchievementManager.Instance.AddProgressToAchievement(JetPack, 1);
				AchievementManager.Instance.AddProgressToAchievement(17, 100);
				Assert.Equal(new[] { 0 }, unlocked);
				AchievementManager.Instance.Save();

				Player.NewRun(run.PrefsFile);
				unlocked.Clear();
				AchievementManager.Instance.AchievementUnlockedDelegate += (data, tier) => unlocked.Add(tier);
				Assert.Equal(11, AchievementManager.Instance.GetAchievementProgress(JetPack));
				Assert.True(AchievementManager.Instance.IsAchievementUnlocked(JetPack, 0));
				AchievementManager.Instance.AddProgressToAchievement(JetPack, 44);
				Assert.Equal(new[] { 1 }, unlocked);
				AchievementManager.Instance.AddAchievementRewardsToStash();
				MetaGame.instance.SaveStashToPersistent();
				Assert.Equal(0f, PlayerPrefs.GetFloat("stash_collectable_coins"));
				Assert.Equal(10f, PlayerPrefs.GetFloat("stash_collectable_diamonds"));
			}
		}

		// Two tiers in the stash: their banners play one after the other, the second once the first
		// has slid back (0.5 s out, 3 s shown, 0.5 s back) and the 1 s delay has passed.
		[Fact]
		public void BannersPlayOneTierAfterTheOther()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() =>
				{
					// Entry 0 is JetPack tier 0 (the keys read 0 when missing).
					PlayerPrefs.SetInt("stash_achievement_count", 2);
					PlayerPrefs.SetInt("stash_achievements_index1", JetPack);
					PlayerPrefs.SetInt("stash_achievements_tierID1", 1);
				});
				EngineHost.Wait(3.5f);
				Assert.Equal("Jet Pack", Assert.Single(Banners()).Title.text);
				EngineHost.Wait(4);
				Assert.Empty(Banners());
				EngineHost.Wait(1);
				GarageAchievementItem second = Assert.Single(Banners());
				Assert.Equal("Jet Pack II", second.Title.text);
				Assert.Equal("Use the boost 50 times", second.Reason.text);
				Assert.Equal("10", second.GoldText.text);
				Assert.False(second.SilverText.gameObject.activeSelf);
			}
		}

		// The poster at the stats wall: one row per tier with its progress and reward; its Google
		// Play button signs in and opens the achievements UI.
		[Fact]
		public void PosterListsEveryTierAndOpensGooglePlayAchievements()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() => PlayerPrefs.SetFloat("achievement_P_0", 20));
				TapAndWait("PerformanceHotspot");
				TapAndWait("ChallengesHotspot");
				AchievementsMenuLayout poster = Player.Find("AchievementsPoster").GetComponent<AchievementsMenuLayout>();
				Assert.True(poster.gameObject.activeSelf);
				Assert.Equal("Achievements", poster.PosterTitle.text);
				Assert.Equal(18, poster.Content.transform.childCount);
				AchievementItem done = poster.Content.transform.GetChild(0).GetComponent<AchievementItem>();
				AchievementItem next = poster.Content.transform.GetChild(1).GetComponent<AchievementItem>();
				Assert.Equal("100%", done.Progress.text);
				Assert.Equal(Color.green, done.Progress.color);
				Assert.Equal("100", done.RewardText.text);
				Assert.Equal("1", done.RewardIcon.CurrentSprite.name);
				Assert.Equal("Jet Pack II", next.Title.text);
				Assert.Equal("20/50", next.Progress.text);
				Assert.Equal("10", next.RewardText.text);
				Assert.Equal("2", next.RewardIcon.CurrentSprite.name);

				List<string> log = new List<string>();
				EngineHost.Log = log.Add;
				Assert.True(Player.Tap("GPGS_Achievements"));
				Assert.True(Social.localUser.authenticated);
				Assert.Contains("Social: achievements UI", log);
			}
		}
	}
}
