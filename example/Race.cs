using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// Layers of the race scenes: cars, road pickups and mines (what radars and triggers look
		// for), and the ground (explosion decals raycast on 12).
		public const int CarLayer = 10, PickupLayer = 11, GroundLayer = 12;

		// The drag road: 6 lanes over x -10..10, from z 0 to 600; the cars line up at z 10.
		public const float RoadLength = 600, RoadWidth = 20, StartZ = 10;

		// The map scenes (3 and up, GeneralSettings' MapList): one race scene each.
		static void RegisterRaces()
		{
			for (int map = 3; map <= 6; map++)
				EngineHost.RegisterScene(map, "Map" + (map - 2), BuildRace);
		}

		// A map scene: SceneManager (the match's hub) with its data assets, the cameras, the drag
		// road with its spawns, speed pads and triggers, the spawner of the cars, and the HUD.
		static void BuildRace()
		{
			RacePrefabs();
			AddSoundObjects();

			// The hub next, so it wakes early: everything else reads SceneManager.instance.
			SceneManager scene = Add<SceneManager>("SceneManager");
			scene.CarComponentsData = CarComponentsAsset.Instance;
			scene.AIProfilesData = Resources.Load<AIProfilesData>("CustomAssets/AIProfilesData");
			scene.InGamePrefabsData = Resources.Load<InGamePrefabs>("CustomAssets/InGamePrefabs");
			scene.DamageData = Resources.Load<AllGameDamage>("CustomAssets/AllGameDamage");
			scene.MetaCollectablesData = Resources.Load<MetaScriptableObject>("CustomAssets/MetaCollectablesData");
			scene.languageData = Resources.Load<LanguageData>("CustomAssets/LanguageData");

			// SceneManager starts the drag theme, and the battle theme at the arena.
			scene.BackgroundMusicPlayer = AddMusic("BackgroundMusic", SoundData.Catagory_Music.CatagoryEnum.DragraceTheme, MusicPlayer.LoopType.AllTracks, false);
			Add<LevelSettings>("LevelSettings");
			Obj("Indicators").tag = "IndicatorGroup";

			// The player's camera: AutoCam rig → pivot → camera with its drag/battle presets.
			scene.PlayerCam = Add<AutoCam>("PlayerCam");
			GameObject pivot = Obj("CamPivot", scene.PlayerCam.gameObject);
			Camera main = Add<Camera>("Main Camera", pivot);
			main.gameObject.tag = "MainCamera";
			PlayerCameraBehavior cam = main.gameObject.AddComponent<PlayerCameraBehavior>();
			cam.DragCameraSettings.originalLocalPosition = new Vector3(0, 3, -8);
			cam.BattleCameraSettings.originalLocalPosition = new Vector3(0, 6, -10);
			cam.BattleCameraSettings.originalLocalRotation = new Vector3(20, 0, 0);
			IntroCam intro = Add<IntroCam>("IntroCam");
			intro.DisabledCam = scene.PlayerCam;

			TouchManager touchMain = Add<TouchManager>("TouchManagerMain");
			touchMain.Name = "Main";
			touchMain.RaycastingCamera = main;

			RaceRoad(scene);

			PlayerSpawner spawner = Add<PlayerSpawner>("PlayerSpawner");
			spawner.transform.position = new Vector3(0, 0.5f, StartZ);
			spawner.SpawnLaneIndex = 2;
			spawner.ShouldSpawnAI = true;
			spawner.AICount = 4;
			spawner.PlayerRespawnRegion.Center = new Vector3(0, 1, RoadLength + 60);
			RaceBattle(scene);

			RaceHud(scene, spawner);
			RaceHazards(scene);
		}

		// The drag road (its mesh gives the lanes; DragRoad scatters its spawns between 30 % and
		// 90 % of its length), hand-placed speed pads, the void under the road and the jump at
		// its end.
		static void RaceRoad(SceneManager scene)
		{
			scene.DragRoad = Add<DragRoad>("DragRoad");
			GameObject mesh = Obj("RoadMesh", scene.DragRoad.gameObject);
			mesh.AddComponent<Renderer>();
			// Its ground is as wide as the void under it: a car straying off the lanes stays on, as
			// barriers would keep it.
			mesh.AddComponent<BoxCollider>().size = new Vector3(3, 1, 1);
			mesh.layer = GroundLayer;
			mesh.transform.localScale = new Vector3(RoadWidth, 1, RoadLength);
			mesh.transform.position = new Vector3(0, -0.5f, RoadLength / 2);
			Set(scene.DragRoad, "RoadMesh", mesh);
			Set(scene.DragRoad, "Spawns", new[]
			{
				Spawn("Coin", 0.45f), Spawn("Diamond", 0.1f), Spawn("BonusCoins", 0.1f),
				Spawn("BonusExp", 0.1f), Spawn("BonusHealth", 0.05f), Spawn("Mine", 0.2f)
			});

			foreach (float z in new[] { 120f, 360f })
			{
				GameObject pad = (GameObject)UnityEngine.Object.Instantiate(EngineHost.FindAsset("SpeedPad", typeof(GameObject)));
				pad.name = "SpeedPad";
				pad.transform.position = new Vector3(0, 0, z);
			}

			BoxCollider drop = Add<BoxCollider>("DragVoid");
			drop.isTrigger = true;
			drop.size = new Vector3(RoadWidth * 3, 2, RoadLength * 1.5f);
			drop.transform.position = new Vector3(0, -30, RoadLength / 2);
			drop.gameObject.AddComponent<DragRoadResettingTrigger>();

			BoxCollider jump = Add<BoxCollider>("DragJump");
			jump.isTrigger = true;
			jump.size = new Vector3(RoadWidth, 10, 2);
			jump.transform.position = new Vector3(0, 1, RoadLength);
			jump.gameObject.AddComponent<DragRaceJumpTrigger>().AllowedLayers = 1 << CarLayer;
		}

		static DragRoad.SpawnData Spawn(string prefab, float probability)
		{
			return new DragRoad.SpawnData { Prefab = (GameObject)EngineHost.FindAsset(prefab, typeof(GameObject)), Probability = probability };
		}

		// The HUD under the UI camera: the thumb, the paddles and the punch button (touched through
		// the "Hud" TouchManager), the countdown sign, rank, health, bonus counters, the finish-race
		// HUD, the minimap, and the tutorial, pause menu and scoreboard windows.
		static void RaceHud(SceneManager scene, PlayerSpawner spawner)
		{
			GameObject ui = Obj("UI");
			ui.transform.position = new Vector3(1000, 1000, 0);
			Camera uiCamera = Add<Camera>("UICamera", ui);
			uiCamera.transform.localPosition = Vector3.zero;
			tk2dCamera hudCamera = uiCamera.gameObject.AddComponent<tk2dCamera>();
			TouchManager touchHud = Add<TouchManager>("TouchManagerHud");
			touchHud.Name = "Hud";
			touchHud.TouchingLayer = 1;
			touchHud.RaycastingCamera = uiCamera;

			// The thumb's button sits at its centre, and its flat collider covers the strip the
			// button slides along (MaxRadius each side), so a drag keeps hitting it where it is.
			scene.HorizontalThumb = HudItem<TouchController>("Thumb", ui, -4, -3);
			scene.HorizontalThumb.GetComponent<BoxCollider>().size = new Vector3(2 * scene.HorizontalThumb.MaxRadius, 1, 0);
			GameObject thumbButton = Obj("ThumbButton", scene.HorizontalThumb.gameObject);
			thumbButton.transform.localPosition = Vector3.zero;
			Set(scene.HorizontalThumb, "Button", thumbButton);
			scene.PaddleBTN = HudItem<CarPaddles>("PaddleBTN", ui, 4, -3);
			scene.ReverseBTN = HudItem<CarPaddles>("ReverseBTN", ui, 2, -3);
			scene.PunchBTN = HudItem<CarPaddles>("PunchBTN", ui, 4, -1);

			scene.DragLightSign = HudItem<DragRaceCountDown>("DragLightSign", ui, 0, 3);
			scene.DragLightSign.gameObject.AddComponent<tk2dSpriteAnimator>();
			Sound(scene.DragLightSign.gameObject, SoundData.Catagory_Sound.CatagoryEnum.Drag);
			scene.Rank = HudItem<tk2dSprite>("Rank", ui, -4, 3);
			scene.HealthUI = HudItem<Health>("HealthBar", ui, -2, 3);
			scene.HealthUI.sprite = scene.HealthUI.gameObject.AddComponent<tk2dSprite>();
			Set(scene.HealthUI, "maskTransform", Obj("HealthMask", scene.HealthUI.gameObject).transform);
			Set(scene.HealthUI, "YPositionAtFullHealth", 1f);
			scene.HealthDecal = HudItem<Decal>("HealthDecal", ui, 0, 0);
			scene.HealthDecal.gameObject.AddComponent<tk2dSprite>();

			CollectablesUIManager bonus = HudItem<CollectablesUIManager>("BonusDisplayer", ui, 0, 0);
			scene.BonusUIDisplayer = bonus;
			Counter(bonus.Repair, "Repair", ui, 2);
			Counter(bonus.Silver, "Silver", ui, 3);
			Counter(bonus.Gold, "Gold", ui, 4);
			Counter(bonus.Kills, "Kills", ui, 5);

			scene.FinshRaceHUD = HudItem<FinishRaceHUDManager>("FinishRaceHUD", ui, 0, 1);
			Blank(scene.FinshRaceHUD);
			scene.FinshRaceHUD.RanksReword = new[] { Reward(50, "1Rank"), Reward(30, "2Rank"), Reward(20, "3Rank"), Reward(10, "4Rank"), Reward(0, "5Rank") };

			scene.MiniMap = HudItem<MiniMap>("MiniMap", ui, -4, 1);
			Blank(scene.MiniMap, "CarIndicatorPrefab", "PlayersSpawner");
			scene.MiniMap.CarIndicatorPrefab = (GameObject)EngineHost.FindAsset("MiniMapCar", typeof(GameObject));
			scene.MiniMap.PlayersSpawner = spawner.gameObject;
			scene.MiniMap.HUDcamera = hudCamera;
			scene.MiniMap.TerrainMinX = scene.MiniMap.TerrainMinZ = -100;
			scene.MiniMap.TerrainMaxX = scene.MiniMap.TerrainMaxZ = 100;
			scene.MiniMap.MapMinX = scene.MiniMap.MapMinY = -1;
			scene.MiniMap.MapMaxX = scene.MiniMap.MapMaxY = 1;
			scene.MiniMap.WorldCenter = new Vector3(0, 0, RoadLength + 60);

			// The banner of an achievement tier won in the match: it slides down from above the
			// screen to its target, stays and goes back up.
			AchievementsViewer achievements = HudItem<AchievementsViewer>("AchievementsViewer", ui, 0, 7);
			achievements.TargetTransform = Obj("AchievementTarget", ui).transform;
			achievements.TargetTransform.localPosition = new Vector3(0, 5, 10);
			achievements.FeedbackTemplate = AchievementFeedback();

			spawner.Fade.Sprite = HudItem<tk2dSprite>("Fade", ui, 0, 0);

			RaceTutorial(scene, ui);
			scene.PauseMenu = HudItem<PauseMenu>("PauseMenu", ui, 0, 0);
			Blank(scene.PauseMenu);
			scene.Scoreboard = HudItem<EndGameWindow>("Scoreboard", ui, 0, 0);
			Blank(scene.Scoreboard);
			RaceMatchEnd(scene);
		}

		// A HUD object at (x, y) before the UI camera, with the box collider touches hit.
		static T HudItem<T>(string name, GameObject ui, float x, float y) where T : Component
		{
			T item = Add<T>(name, ui);
			item.transform.localPosition = new Vector3(x, y, 10);
			if (item is TouchHandler)
			{
				item.gameObject.AddComponent<BoxCollider>();
				if (!item.GetComponent<tk2dBaseSprite>())
					item.gameObject.AddComponent<tk2dSprite>();
			}
			return item;
		}

		// A HUD bonus counter (icon with its number) and the icon that flies to it.
		static void Counter(CollectablesUIManager.CollectableData data, string name, GameObject ui, float x)
		{
			data.UI_Item = HudItem<BonusUIManager>(name + "Counter", ui, x, 4);
			data.UI_Item.gameObject.AddComponent<tk2dSprite>();
			Add<tk2dTextMesh>(name + "Count", data.UI_Item.gameObject);
			data.UI_Prefab = (GameObject)EngineHost.FindAsset("BonusIcon", typeof(GameObject));
		}

		// The in-match achievement banner (AchievementsViewer's template): the icon sprite with its
		// AchievementImage and the tier's text under it, made once a world.
		static GameObject AchievementFeedback()
		{
			GameObject banner = (GameObject)EngineHost.FindAsset("AchievementFeedback", typeof(GameObject));
			if (banner != null)
				return banner;
			banner = EngineHost.CreatePrefab("AchievementFeedback");
			banner.AddComponent<tk2dSprite>();
			banner.AddComponent<AchievementImage>();
			Add<tk2dTextMesh>("Tier", banner);
			return banner;
		}

		static Rewords Reward(int coins, string sprite)
		{
			return new Rewords { Coins = coins, RankSpriteName = sprite };
		}
	}
}
