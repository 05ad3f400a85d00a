using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The achievements in the garage: the banner the feedback manager shows for each tier the
		// stash credits, and the achievements poster on the stats wall (one row per tier, the Google
		// Play button), opened by the challenges hotspot. Needs the stations (the stats wall).
		static void GarageAchievements()
		{
			AchievementPrefabs();
			EngineHost.Find("AchievementsFeedback").GetComponent<GarageAchievementsFeedbackManager>().AchievementTemplate =
				(GameObject)EngineHost.FindAsset("AchievementBanner", typeof(GameObject));

			AchievementsMenuLayout poster = Poster<AchievementsMenuLayout>("AchievementsPoster", EngineHost.Find("StatsWall"), "ChallengesHotspot");
			poster.Content = poster.scrollArea.ContentContainer;
			poster.AchievementItemPrefab = ((GameObject)EngineHost.FindAsset("AchievementRow", typeof(GameObject))).GetComponent<AchievementItem>();
			poster.CellOffset = 0.3f;
			Blank(poster);
			poster.PosterTitle.gameObject.AddComponent<LabelLanguageSwitcher>().textId = 520;
		}

		// The banner (GarageAchievementItem) and the poster row (AchievementItem), made once a world.
		static void AchievementPrefabs()
		{
			if (EngineHost.FindAsset("AchievementBanner", typeof(GameObject)) != null)
				return;
			Blank(EngineHost.CreatePrefab("AchievementBanner").AddComponent<GarageAchievementItem>());
			AchievementItem row = EngineHost.CreatePrefab("AchievementRow").AddComponent<AchievementItem>();
			Blank(row);
			row.SilverSpriteID = 1;
			row.GoldSpriteID = 2;
		}
	}
}
