using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The outside services that live across scenes, in the boot scene: it loads once, so the
		// objects that keep themselves with DontDestroyOnLoad and no guard (PlatformInitializer,
		// GameNotification, the billing agent with its SKU fixer) stay one of each. Also the
		// Chartboost listener and the Play Games leaderboard. Facebook's singleton makes itself.
		static void Services()
		{
			Add<PlatformInitializer>("PlatformInitializer");
			Add<GameNotification>("GameNotification").languageAsset = Resources.Load<LanguageData>("CustomAssets/LanguageData");
			SmartIAPAgent agent = Add<SmartIAPAgent>("SmartIAPAgent");
			agent.consumableProductSkus = new[] { "NitroGoldPack", "NitroPowerGlove" };
			agent.nonconsumableProductSkus = new[] { "NitroRemoveAds", "NitroInfiniteFuel" };
			agent.gameObject.AddComponent<SmartIAPAgentAndroidFixer>();
			Add<NP_ChartboostListener>("ChartboostListener");
			Add<GameCenterLeaderboard>("GameCenterLeaderboard");
		}

		// The garage's services: the ads manager with the mask it raises over an interstitial, and
		// the leaderboard poster on the stats wall (Facebook scores, the Play Games button).
		static void GarageServices(GarageManager garage)
		{
			garage.AdsManager = Add<AdsManager>("AdsManager", garage.UICamera.gameObject);
			Blank(garage.AdsManager);
			garage.AdsManager.BackGroundMask.gameObject.SetActive(false);

			LeaderboardMenuLayout board = Poster<LeaderboardMenuLayout>("LeaderboardPoster", EngineHost.Find("StatsWall"), "LeaderboardHotspot");
			board.Container = board.scrollArea.ContentContainer;
			board.CellOffset = 0.3f;
			board.ItemPrefab = (LeaderboardItem)EngineHost.FindAsset("LeaderboardRow", typeof(LeaderboardItem));
			if (board.ItemPrefab == null)
			{
				board.ItemPrefab = EngineHost.CreatePrefab("LeaderboardRow").AddComponent<LeaderboardItem>();
				Blank(board.ItemPrefab);
			}
			Blank(board, "ItemPrefab");
		}
	}
}
