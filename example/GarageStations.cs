using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The garage stations: the camera relocator with the view of each station, the hotspots'
		// MenusActivators, the back button, and the stats wall with its posters. Layout (world):
		// the car at the origin, the door on the back wall at the left, the stats wall at the
		// right, the options table in front of it; the home view looks at them from the front.
		static void GarageStations(GarageManager garage)
		{
			// The camera as Rotator.OnValidate leaves it: the group tilted, the camera on its arm
			// looking down at the car (Rotator.Awake keeps this angle for the Car view).
			GameObject cameraGroup = EngineHost.Find("CameraGroup");
			cameraGroup.transform.rotation = Quaternion.Euler(-45, 0, 0);
			Camera.main.transform.rotation = Quaternion.Euler(45, 180, 0);
			Camera.main.gameObject.AddComponent<SoundPlayer>().Channel = SoundChannel.Sound;

			CameraRelocator relocator = Add<CameraRelocator>("CameraRelocator");
			garage.CameraRelocator = relocator;
			relocator.defaultTransform = View("HomeView", relocator, new Vector3(0, 3, 9), 15);
			relocator.doorTransform = View("DoorView", relocator, new Vector3(-4, 2.2f, -2), 0);
			relocator.optionsTransform = View("OptionsView", relocator, new Vector3(5, 2.5f, 1.5f), 45);
			relocator.statsTransform = View("StatsView", relocator, new Vector3(3, 2.5f, -1), 0);
			Set(relocator, "rotator", garage.CarHolderManager.GetComponent<Rotator>());

			Hotspot("CarHotspot", relocator, CameraLocations.Car, new Vector3(0, 0.6f, 0), new Vector3(2.5f, 1.2f, 4.5f));
			Hotspot("DoorHotspot", relocator, CameraLocations.Door, new Vector3(-4, 2, -6.5f), new Vector3(3, 4, 0.5f));
			Hotspot("OptionsHotspot", relocator, CameraLocations.Options, new Vector3(5, 0.8f, -1), new Vector3(2, 1, 1.5f));
			Hotspot("PerformanceHotspot", relocator, CameraLocations.Stats, new Vector3(3.1f, 2.5f, -6.3f), new Vector3(5, 2, 0.5f));

			// The back button hangs from an anchor at the top left of the UI camera's view: hidden
			// at local y 1 (its place in the scene), shown at -1 (GarageManager.ShowBackButton).
			GameObject back = EngineHost.Find("BackButton");
			GameObject anchor = Obj("TopLeftAnchor", garage.UICamera.gameObject);
			anchor.transform.localPosition = new Vector3(-9, 5.5f, 10);
			back.transform.parent = anchor.transform;
			back.transform.localPosition = new Vector3(0, 1, 0);
			Set(back.GetComponent<BackButtonTouchHandler>(), "relocator", relocator);

			StatsWall();
			GarageDoor(garage, relocator);
		}

		// A station's view: where the camera goes and how it turns (pitch down, facing the back).
		static Transform View(string name, CameraRelocator relocator, Vector3 position, float pitch)
		{
			Transform view = Obj(name, relocator.gameObject).transform;
			view.position = position;
			view.rotation = Quaternion.Euler(pitch, 180, 0);
			return view;
		}

		static void Hotspot(string name, CameraRelocator relocator, CameraLocations station, Vector3 position, Vector3 size)
		{
			GameObject hotspot = EngineHost.Find(name);
			hotspot.transform.position = position;
			hotspot.GetComponent<BoxCollider>().size = size;
			MenusActivator activator = hotspot.AddComponent<MenusActivator>();
			Set(activator, "relocator", relocator);
			activator.PanToMenu = station;
		}

		// The stats wall, seen from the Stats view: four poster hotspots taken out of the home
		// hotspots' group (which is off away from home), and the stats and credits posters that
		// two of them open.
		static void StatsWall()
		{
			GameObject wall = Obj("StatsWall");
			string[] posters = { "ChallengesHotspot", "StatsHotspot", "CreditsHotspot", "LeaderboardHotspot" };
			for (int i = 0; i < posters.Length; i++)
			{
				GameObject hotspot = EngineHost.Find(posters[i]);
				hotspot.transform.parent = wall.transform;
				hotspot.transform.position = new Vector3(1.2f + 1.2f * i, 2.5f, -6.8f);
				hotspot.GetComponent<BoxCollider>().size = new Vector3(1, 1.4f, 0.1f);
			}

			if (EngineHost.FindAsset("PosterRow", typeof(GameObject)) == null)
			{
				GameObject row = EngineHost.CreatePrefab("PosterRow");
				Add<tk2dTextMesh>("Label", row);
				Add<tk2dTextMesh>("Value", row);
			}

			StatsPosterMenuLayout stats = Poster<StatsPosterMenuLayout>("StatsPoster", wall, "StatsHotspot");
			stats.StatsContainer = stats.scrollArea.ContentContainer;
			stats.StatsContainerItemPrefab = (GameObject)EngineHost.FindAsset("PosterRow", typeof(GameObject));
			EngineHost.Fill(stats, "{\"CellOffset\": 0.3, \"titles\": {\"MatchesPlayed\": 601, \"BarrelsDetonated\": 602, \"CoinsCollected\": 603,"
				+ " \"CratesPickedUp\": 604, \"DiamondsCollected\": 605, \"Kills\": 606, \"MinesDetonated\": 607, \"MVP\": 608, \"Untouchable\": 609, \"Wins\": 610}}");
			Blank(stats, "StatsContainerItemPrefab");

			CreditMenuLayout credits = Poster<CreditMenuLayout>("CreditsPoster", wall, "CreditsHotspot");
			credits.CreditContainer = credits.GetComponentInChildren<ScrollArea>().ContentContainer;
			credits.CreditItemPrefab = stats.StatsContainerItemPrefab;
			EngineHost.Fill(credits, "{\"CellOffset\": 0.5, \"NamesID\": [611, 612, 613, 614]}");
			Blank(credits, "CreditItemPrefab");
		}

		// A poster hanging on the wall, turned away (PosterMenu closes it at 90 degrees about Y),
		// with its scroll area, opened by the hotspot's StatsMenuItemTouchHandler.
		static T Poster<T>(string name, GameObject wall, string hotspot) where T : PosterMenu
		{
			T poster = Add<T>(name, wall);
			poster.transform.position = EngineHost.Find(hotspot).transform.position + new Vector3(0, 0, -0.6f);
			poster.transform.rotation = Quaternion.Euler(0, 90, 0);
			poster.Time = 0.5f;
			poster.CameraOffsetScale = 0.5f;
			Set(poster, "scrollArea", Scroll("ScrollArea", poster.gameObject));
			Sound(poster.gameObject, SoundData.Catagory_Sound.CatagoryEnum.Garage).GarageCatagory = SoundData.Catagory_Garage.CatagoryEnum.FlippingPaper;
			EngineHost.Find(hotspot).AddComponent<StatsMenuItemTouchHandler>().NextMenu = poster;
			return poster;
		}
	}
}
