/*
 * Builds the garage scene in code: sound objects and the shared prefabs come first, then the
 * GarageManager hub, whose fields every later step fills. BuildGarage makes the cameras, touch
 * managers, lights, car holder and hotspot colliders. It then passes the manager, the UI root, the
 * holder and one GarageLocationsColliders set to helpers that build the menus and windows. Blank
 * fills any art references a component still lacks with empty child objects, so each component
 * gets its real links first and is blanked afterwards. GaragePrefabs and CarPrefab create the car
 * and menu prefabs, and skip the work when GarageCar0 already exists.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// Scene 2, the garage: GarageManager and every object it and the code it starts read, the
		// garage car under the car holder, and the prefab table that the garage's data assets name.
		static void BuildGarage()
		{
			// Sound objects and prefabs are made before any scene object. The prefabs also come
			// before the data assets below are loaded, since those assets name them and the car
			// further down instantiates body 0's prefab.
			AddSoundObjects(SoundData.Catagory_Music.CatagoryEnum.MainMenuMusic);
			GaragePrefabs();

			// The hub first: the other objects' Awake/OnEnable read GarageManager.instance.
			GarageManager garage = Add<GarageManager>("GarageManager");
			garage.GarageCarAsset = Resources.Load<GarageCarComponents>("CustomAssets/GarageCarData");
			garage.StoreAsset = Resources.Load<StoreAssetClasses.StoreAssetData>("CustomAssets/StoreAssetData");
			garage.languageData = Resources.Load<LanguageData>("CustomAssets/LanguageData");
			garage.MenuPrefabsAsset = Resources.Load<MenuPrefabs>("CustomAssets/MenuPrefabs");

			// Cameras: the 3D camera in its rotating group, and the UI camera.
			GameObject cameraGroup = Obj("CameraGroup");
			Camera main = Add<Camera>("Main Camera", cameraGroup);
			main.gameObject.tag = "MainCamera";
			main.transform.localPosition = new Vector3(0, 0, 5);
			GameObject ui = Obj("UI");
			ui.transform.position = new Vector3(1000, 1000, 0);
			Camera uiCamera = Add<Camera>("UICamera", ui);
			garage.UICamera = uiCamera.gameObject.AddComponent<tk2dCamera>();
			// Each touch manager raycasts through its own camera: Main through the 3D camera, Hud
			// through the UI camera with TouchingLayer 1.
			TouchManager touchMain = Add<TouchManager>("TouchManagerMain");
			touchMain.Name = "Main";
			touchMain.RaycastingCamera = main;
			TouchManager touchHud = Add<TouchManager>("TouchManagerHud");
			touchHud.Name = "Hud";
			touchHud.TouchingLayer = 1;
			touchHud.RaycastingCamera = uiCamera;

			// Each spot group is an array holding exactly one light.
			garage.CarSpots = new[] { Add<Light>("CarSpot") };
			garage.TableSpots = new[] { Add<Light>("TableSpot") };
			garage.WallSpots = new[] { Add<Light>("WallSpot") };
			garage.DoorSpots = new[] { Add<Light>("DoorSpot") };

			// The car holder keeps the chosen parts; a car stands on it when the scene starts.
			CarComponentsManager holder = Add<CarComponentsManager>("CarHolder");
			garage.CarHolderManager = holder;
			Rotator rotator = holder.gameObject.AddComponent<Rotator>();
			rotator.CameraGroup = cameraGroup.transform;
			// Needs the loaded GarageCarData to have at least one body type whose prefab is a
			// GameObject, or the index or the cast fails.
			GameObject car = (GameObject)UnityEngine.Object.Instantiate(garage.GarageCarAsset.Bodies.Types[0].Prefab);
			car.transform.parent = holder.transform;

			// The 3D hotspots of the garage stations.
			garage.TouchCollidersGroup = Obj("TouchCollidersGroup");
			// AdditionalColliders is an empty array rather than null, so code reading it sees no
			// extra colliders.
			GarageLocationsColliders colliders = new GarageLocationsColliders { AdditionalColliders = new Collider[0] };
			colliders.PerformaceCollider = Add<BoxCollider>("PerformanceHotspot", garage.TouchCollidersGroup);
			colliders.OptionCollider = Add<BoxCollider>("OptionsHotspot", garage.TouchCollidersGroup);
			colliders.RaceCollider = Add<BoxCollider>("DoorHotspot", garage.TouchCollidersGroup);
			colliders.CustomizationCollider = Add<BoxCollider>("CarHotspot", garage.TouchCollidersGroup);
			colliders.ChallengesCollider = Add<BoxCollider>("ChallengesHotspot", garage.TouchCollidersGroup);
			colliders.LeaderboardCollider = Add<BoxCollider>("LeaderboardHotspot", garage.TouchCollidersGroup);
			colliders.StatsMenuCollider = Add<BoxCollider>("StatsHotspot", garage.TouchCollidersGroup);
			colliders.CreditMenuCollider = Add<BoxCollider>("CreditsHotspot", garage.TouchCollidersGroup);

			// GarageUI completes the collider set with the back, fuel and store slots before
			// handing it to the tutorial manager.
			GarageUI(garage, ui, holder, colliders);
			GarageEconomy(garage, ui);
			GarageTutorial(garage);
			GarageStations(garage);
			GarageCarStation(garage);
			GarageOptions(garage);
			GarageStore(garage);
			GarageServices(garage);
		}

		// The 2D menus, bars and windows under the UI camera.
		static void GarageUI(GarageManager garage, GameObject ui, CarComponentsManager holder, GarageLocationsColliders colliders)
		{
			GameObject back = Obj("BackButton", ui);
			back.AddComponent<BackButtonTouchHandler>();
			colliders.BackButtonCollider = back.AddComponent<BoxCollider>();
			Set(garage, "BackButton", back);

			Fuel fuel = Add<Fuel>("Fuel", ui);
			// Blank must run before the lookup below: fillingBar exists only as a child Blank made
			// for a field of that name, and a null result from Find would make .gameObject throw.
			Blank(fuel);
			FuelUpgradeTracker tracker = fuel.gameObject.AddComponent<FuelUpgradeTracker>();
			tracker.FuelPieces = fuel.transform.Find("fillingBar").gameObject;
			tracker.InfiniteFuel = Obj("InfiniteFuel", fuel.gameObject, false);
			// GetComponentInChildren also searches fuel's own object, and among Blank's children
			// only those made for tk2dUIItem fields carry a BoxCollider, so this takes the first
			// such one.
			colliders.FuelMenuCollider = fuel.GetComponentInChildren<BoxCollider>();
			garage.Fuel = fuel;
			garage.ExperienceBar = Add<ExperienceBar>("ExperienceBar", ui);
			// glowTemplate is skipped, so Blank gives it no placeholder child.
			Blank(garage.ExperienceBar, "glowTemplate");
			Sound(garage.ExperienceBar.gameObject, SoundData.Catagory_Sound.CatagoryEnum.EssentialSFX).EssentialSFXCatagory = SoundData.Catagory_EssentialSFX.CatagoryEnum.LevelUp;
			GameObject storeButton = Obj("StoreButton", ui);
			colliders.StoreMenuCollider = storeButton.AddComponent<BoxCollider>();
			garage.UIManager = Add<UIManager>("UIManager", ui);
			garage.UIManager.UpperBarItems = new[] { fuel.gameObject, garage.ExperienceBar.gameObject };
			garage.UIManager.LowerBarItems = new[] { storeButton };

			garage.BuyButton = Add<ShoppingCartManager>("BuyButton", ui);
			Blank(garage.BuyButton);
			garage.BuyButton.GoldButton = ShoppingItem("GoldButton", garage.BuyButton.gameObject, ShoppingCartItem.buyCurrency.Golds);
			garage.BuyButton.SilverButton = ShoppingItem("SilverButton", garage.BuyButton.gameObject, ShoppingCartItem.buyCurrency.Silvers);
			Sound(garage.BuyButton.gameObject, SoundData.Catagory_Sound.CatagoryEnum.EssentialSFX).EssentialSFXCatagory = SoundData.Catagory_EssentialSFX.CatagoryEnum.PremiumCurrencySpent;

			garage.CarCustomizationManager = CustomizationWindows(ui);
			garage.carSelector = Add<CarSelector>("CarSelector", ui);
			garage.carSelector.CarHolder = holder.transform;
			Blank(garage.carSelector);

			garage.BuyFuelWindow = Add<BuyFuelWindow>("BuyFuelWindow", ui, false);
			Blank(garage.BuyFuelWindow);
			garage.MessegeWindow = Add<MessegeWindow>("MessegeWindow", ui, false);
			Blank(garage.MessegeWindow);
			garage.RaceConfirmationWindow = Add<MessegeWindow>("RaceConfirmationWindow", ui, false);
			Blank(garage.RaceConfirmationWindow);

			garage.StorePopUp = Add<StoreMenuContainar>("StorePopUp", ui);
			// ContentContainer is set before Blank, which leaves non-null fields alone, so the
			// scroll content is not replaced by a blank child.
			garage.StorePopUp.ContentContainer = Scroll("StoreScrollArea", garage.StorePopUp.gameObject).ContentContainer.transform;
			Blank(garage.StorePopUp);

			garage.DailyReward = Add<DailyReward>("DailyReward", ui);
			Blank(garage.DailyReward);
			// These lines use references Blank just made: RewardParticals is a GameObject, and
			// BoxCollider's object is moved under Window.
			garage.DailyReward.RewardBox.gameObject.AddComponent<Animation>();
			garage.DailyReward.RewardParticals.AddComponent<ParticleSystem>();
			garage.DailyReward.BoxCollider.transform.parent = garage.DailyReward.Window.transform;
			Sound(garage.DailyReward.gameObject, SoundData.Catagory_Sound.CatagoryEnum.Garage).GarageCatagory = SoundData.Catagory_Garage.CatagoryEnum.DailyGiftReceive;

			garage.MapSelector = Add<MapSelector>("MapSelector", ui);
			Blank(garage.MapSelector);
			garage.ExtrasTagManager = Add<ExtrasTagManager>("ExtrasTagManager", ui);
			// An empty array rather than null, so readers of ExtraLabels find no labels.
			garage.ExtrasTagManager.ExtraLabels = new tk2dTextMesh[0];
			garage.LocationsLabels = Add<GarageLocLabels>("LocationsLabels", ui);
			Blank(garage.LocationsLabels);

			garage.NPCHelperMsg = Add<NPCMsgManager>("NPCHelperMsg", ui, false);
			Blank(garage.NPCHelperMsg);

			garage.TutorialManager = Add<GarageTutorialManager>("TutorialManager", ui);
			Blank(garage.TutorialManager);
			garage.TutorialManager.GarageColliders = colliders;

			GarageAchievementsFeedbackManager feedback = Add<GarageAchievementsFeedbackManager>("AchievementsFeedback", ui);
			feedback.OpenLocation = Obj("OpenLocation", feedback.gameObject).transform;
		}

		/// <summary>
		/// Adds a shopping cart item under parent for one currency and blanks its art; the buy
		/// button uses it for its gold and silver choices.
		/// </summary>
		static ShoppingCartItem ShoppingItem(string name, GameObject parent, ShoppingCartItem.buyCurrency currency)
		{
			ShoppingCartItem item = Add<ShoppingCartItem>(name, parent);
			item.BuyCurrency = currency;
			Blank(item);
			return item;
		}

		// The car customization panel and its window chain: main menu, tiers, buy currency, buy
		// confirmation (the indexes the code uses).
		static CarCustomizationManager CustomizationWindows(GameObject ui)
		{
			CarCustomizationManager manager = Add<CarCustomizationManager>("CarCustomization", ui);
			CarCustomization_MainMenu mainMenu = Add<CarCustomization_MainMenu>("MainMenu", manager.gameObject, false);
			mainMenu.ScrollArea = Scroll("ScrollArea", mainMenu.gameObject);
			CarCustomization_TiersWindow tiers = Add<CarCustomization_TiersWindow>("TiersWindow", manager.gameObject, false);
			tiers.ScrollArea = Scroll("ScrollArea", tiers.gameObject);
			Blank(tiers, "ItemPerfab");
			CarCustomization_BuyCurrency buyCurrency = Add<CarCustomization_BuyCurrency>("BuyCurrency", manager.gameObject, false);
			buyCurrency.GoldButton = Add<CarCustomization_CurrencyItem>("GoldButton", buyCurrency.gameObject);
			buyCurrency.SilverButton = Add<CarCustomization_CurrencyItem>("SilverButton", buyCurrency.gameObject);
			buyCurrency.GoldButton.BuyCurrency = ShoppingCartItem.buyCurrency.Golds;
			buyCurrency.GoldButton.BuyCurrencyWindow = buyCurrency;
			buyCurrency.SilverButton.BuyCurrencyWindow = buyCurrency;
			Blank(buyCurrency.GoldButton);
			Blank(buyCurrency.SilverButton);
			CarCustomization_BuyConfirmation confirmation = Add<CarCustomization_BuyConfirmation>("BuyConfirmation", manager.gameObject, false);
			Blank(confirmation);
			// The windows form a two-way chain from main menu to buy confirmation, each pointing
			// to the next and the previous one. The array below lists them in the same order, and
			// CurrentWindow starts at the main menu.
			mainMenu.NextWindow = tiers;
			tiers.PreviousWindow = mainMenu;
			tiers.NextWindow = buyCurrency;
			buyCurrency.PreviousWindow = tiers;
			buyCurrency.NextWindow = confirmation;
			confirmation.PreviousWindow = buyCurrency;
			manager.MainMenu = mainMenu;
			manager.CurrentWindow = mainMenu;
			manager.CustomizationWindows = new CarCustomization[] { mainMenu, tiers, buyCurrency, confirmation };
			return manager;
		}

		// A scroll area: its collider bounds the visible part, its UI item takes the drags.
		static ScrollArea Scroll(string name, GameObject parent)
		{
			ScrollArea area = Add<ScrollArea>(name, parent);
			area.gameObject.AddComponent<BoxCollider>();
			// The tk2dUIItem goes on the area's own object, which already has the BoxCollider
			// added above; Scroll does not call Blank.
			Set(area, "ScrollableArea", area.gameObject.AddComponent<tk2dUIItem>());
			area.ContentContainer = Obj("Content", area.gameObject);
			return area;
		}

		// Fills a component's empty art references (GameObject, Transform, tk2d sprite, text and UI
		// item fields that the scene sets) with blank children named after the field. UI items get
		// the box collider tk2d gives them.
		static void Blank(Component component, params string[] skip)
		{
			// Walks from the concrete type up through its bases and stops before MonoBehaviour.
			// DeclaredOnly reads each level's own fields once, so private fields of base classes
			// are reached too. A component not derived from MonoBehaviour would walk past object
			// to a null type and throw.
			for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Matches Unity's serialization rule: public fields, or non-public ones marked
					// SerializeField.
					if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
						continue;
					if (field.IsDefined(typeof(HideInInspector), false) || Array.IndexOf(skip, field.Name) >= 0)
						continue;
					// The cast to UnityEngine.Object makes != use Unity's null check, so a
					// destroyed object counts as empty. Fields that hold no UnityEngine.Object
					// pass here and are dropped by the type test below.
					if ((UnityEngine.Object)(field.GetValue(component) as UnityEngine.Object) != null)
						continue;
					// tk2dBaseSprite fields are filled with a tk2dSprite.
					Type art = field.FieldType == typeof(tk2dBaseSprite) ? typeof(tk2dSprite) : field.FieldType;
					if (art != typeof(GameObject) && art != typeof(Transform) && art != typeof(tk2dSprite) && art != typeof(tk2dClippedSprite)
						&& art != typeof(tk2dTextMesh) && art != typeof(tk2dUIItem) && art != typeof(tk2dUIMask))
						continue;
					GameObject o = Obj(field.Name, component.gameObject);
					if (art == typeof(tk2dUIItem))
						o.AddComponent<BoxCollider>();
					// For example, a GameObject field Window gets a child named Window, a
					// Transform field gets that child's transform, and a tk2dTextMesh field gets a
					// tk2dTextMesh added to its child.
					field.SetValue(component, art == typeof(GameObject) ? o : art == typeof(Transform) ? o.transform : (object)o.AddComponent(art));
				}
		}

		// The prefab table of the garage's data assets: the car bodies (GarageCarData) and the menu
		// point, line and tag (MenuPrefabs). Part prefabs are left to blank placeholders. Made once
		// a world, as assets outlive scenes.
		static void GaragePrefabs()
		{
			// GarageCar0 stands for the whole set: when it exists, no prefab is rebuilt.
			if (EngineHost.FindAsset("GarageCar0", typeof(GameObject)) != null)
				return;
			// Bodies 0 to 4 become GarageCar0 to GarageCar4.
			for (int body = 0; body < 5; body++)
				CarPrefab(body);

			GameObject point = EngineHost.CreatePrefab("MenuPoint");
			point.AddComponent<ParticleSystem>();
			point.AddComponent<SelectionPointTouchHandler>();
			EngineHost.CreatePrefab("MenuLine").AddComponent<LineRenderer>();
			GameObject tag = EngineHost.CreatePrefab("MenuTag");
			tag.AddComponent<ClickableTag>();
			GameObject text = Obj("Text", tag);
			text.AddComponent<tk2dTextMesh>();
			text.AddComponent<Renderer>();
		}

		// A car body prefab: GarageCar with its part slots (body with its model's renderer, glove,
		// hidden light, two skids, TCore), its Body.Type the body's index.
		static void CarPrefab(int body)
		{
			GameObject root = EngineHost.CreatePrefab("GarageCar" + body);
			GarageCar car = root.AddComponent<GarageCar>();
			// Body.Type equals the index in the prefab name, e.g. GarageCar3 has Body.Type 3.
			car.Body.Type = body;
			// Parts take TextIds 1 to 5 in this order; only the body's model gets a Renderer.
			CarPart<GC_BodyComponent>(root, "Body", 1).ObservedObject.AddComponent<Renderer>();
			CarPart<GC_GloveComponent>(root, "Glove", 2);
			GC_SkidComponent skid = CarPart<GC_SkidComponent>(root, "Skid", 3);
			// Two skids mirrored across the car's centre line, at x -0.6 and 0.6, both at z -1.2.
			skid.Skids = new[]
			{
				new GC_SkidComponent.SkidInfo { LocalX = -0.6f, LocalZ = -1.2f },
				new GC_SkidComponent.SkidInfo { LocalX = 0.6f, LocalZ = -1.2f }
			};
			CarPart<GC_HiddenLightComponent>(root, "HiddenLight", 4);
			CarPart<GC_TCoreComponent>(root, "TCore", 5);
		}

		/// <summary>
		/// Adds a part component named name under the car and sets its TextId. It gives the part a
		/// child model, named name plus Model, as ObservedObject, and returns the part for further
		/// setup.
		/// </summary>
		static T CarPart<T>(GameObject car, string name, int textId) where T : GC_Component
		{
			T part = Add<T>(name, car);
			part.TextId = textId;
			part.ObservedObject = Obj(name + "Model", part.gameObject);
			return part;
		}
	}
}
