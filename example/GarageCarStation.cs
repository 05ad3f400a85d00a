using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The car station: the car strip (a scroll area whose CarSelectorCreator fills it with a
		// cell per body), the paths a chosen car enters and the old one leaves the stage by, the
		// item prefabs of the customization main menu and tiers window, and the purchase sound.
		static void GarageCarStation(GarageManager garage)
		{
			CarStationPrefabs();

			// tk2d's UI camera is orthographic: ScrollArea and CarSelector turn screen points into
			// its world with z 0.
			Camera ui = garage.UICamera.camera;
			ui.orthographic = true;
			ui.orthographicSize = 6;

			// The strip along the bottom of the view; CarSelector sizes its collider to the view's
			// width from its left end. Its content is made before it moves (parenting keeps world
			// positions).
			CarSelector selector = garage.carSelector;
			selector.gameObject.AddComponent<BoxCollider>();
			ScrollArea strip = selector.gameObject.AddComponent<ScrollArea>();
			strip.Threshold = 0.001f;
			Set(strip, "ScrollableArea", selector.gameObject.AddComponent<tk2dUIItem>());
			strip.ContentContainer = Obj("Content", selector.gameObject);
			selector.transform.localPosition = new Vector3(-10.6f, -5, 10);
			CarSelectorCreator creator = strip.ContentContainer.AddComponent<CarSelectorCreator>();
			creator.ItemPrefab = (GameObject)EngineHost.FindAsset("CarCell", typeof(GameObject));
			creator.CellOffset = 5.5f;

			// In from the left to the car holder (the origin), out to the right.
			StagePath("carEnterStage", new Vector3(-6, 0, 0), Vector3.zero);
			StagePath("carExitStage", Vector3.zero, new Vector3(6, 0, 0));

			CarCustomizationManager customization = garage.CarCustomizationManager;
			customization.MainMenu.ItemPrefab = (GameObject)EngineHost.FindAsset("CustomizationItem", typeof(GameObject));
			customization.MainMenu.CellOffset = 0.5f;
			CarCustomization_TiersWindow tiers = (CarCustomization_TiersWindow)customization.CustomizationWindows[1];
			tiers.ItemPerfab = (GameObject)EngineHost.FindAsset("TierItem", typeof(GameObject));
			tiers.CellOffset = 0.5f;
			Sound(customization.gameObject, SoundData.Catagory_Sound.CatagoryEnum.Garage).GarageCatagory = SoundData.Catagory_Garage.CatagoryEnum.InstallingNewPart;
		}

		static void StagePath(string name, params Vector3[] nodes)
		{
			iTweenPath path = Add<iTweenPath>(name);
			path.pathName = name;
			path.localNodes.AddRange(nodes);
		}

		// A strip cell (its border first, the body's icon, the lock and the level star with its
		// text), a main menu entry (highlight, title) and a tier row (highlight, title to pick the
		// tier, buy icon). Made once a world, as assets outlive scenes.
		static void CarStationPrefabs()
		{
			if (EngineHost.FindAsset("CarCell", typeof(GameObject)) != null)
				return;
			GameObject cell = EngineHost.CreatePrefab("CarCell");
			CarStationItem(cell);
			CarSelectorItem item = cell.AddComponent<CarSelectorItem>();
			Obj("Border", cell);
			GameObject icon = Obj("Icon", cell);
			icon.AddComponent<tk2dSprite>();
			icon.AddComponent<Renderer>();
			Set(item, "Lock", Obj("Lock", cell));
			GameObject star = Obj("LevelStar", cell);
			Add<tk2dTextMesh>("LevelText", star);
			Set(item, "LevelStar", star);

			GameObject entry = EngineHost.CreatePrefab("CustomizationItem");
			CarStationItem(entry);
			entry.AddComponent<CarCusomization_MainItems>();
			Obj("highlight", entry);
			Add<tk2dTextMesh>("Title", entry);

			GameObject row = EngineHost.CreatePrefab("TierItem");
			row.AddComponent<CarCusomization_TiersItem>();
			Obj("highlight", row);
			CarStationItem(Obj("title", row)).gameObject.AddComponent<tk2dTextMesh>();
			CarStationItem(Obj("BuyIcon", row));
		}

		static tk2dUIItem CarStationItem(GameObject o)
		{
			o.AddComponent<BoxCollider>();
			return o.AddComponent<tk2dUIItem>();
		}
	}
}
