/*
 * Drives the garage with simulated taps to check the door's map picker. Confirming a race spends
 * one fuel and loads the map's scene after the loading screen. With no fuel, the door opens the
 * buy-fuel window instead. Locked maps are bought with gold or unlocked by the saved level. Each
 * test owns a GameRun in a using block, some set saved values in the callback given to OpenGarage,
 * then tap named objects and wait game time before reading GarageManager, MetaGame, PlayerPrefs
 * and Application.loadedLevel.
 */
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.OnScreen;

namespace Game.Tests
{
	public class DoorTests
	{
		// From the launch: the door, the first map, OK; one fuel is spent and the loading screen
		// hands over to the map's scene.
		[Fact]
		public void ConfirmSpendsOneFuelAndLoadsTheMap()
		{
			using (GameRun run = new GameRun())
			{
				run.LaunchToGarage();
				TapAndWait("DoorHotspot");
				TapAndWait("Map1", 0);
				// Map1 leads to scene 3, and at this point only the confirmation window is open.
				Assert.Equal(3, ScenesComunicator.DestinationSceneIndex);
				Assert.True(GarageManager.instance.IsRaceConfirmationOpened);
				Assert.Equal("Start the race? It uses one fuel.", Text("RaceConfirmationWindow/MessegeText"));
				Assert.True(Player.Find("MapSelector/FuelIcon").activeSelf);

				TapAndWait("RaceConfirmationWindow/OkButton", 0);
				// The fuel is already saved with no wait after OK, before any scene change.
				Assert.Equal(4, PlayerPrefs.GetInt("fuel"));
				// Steps at most 200 frames while the door's level 2 stays loaded, so a load that
				// never starts fails the next assert instead of looping forever.
				for (int frame = 0; frame < 200 && Application.loadedLevel == 2; frame++)
					EngineHost.Frame();
				// Level 1 is the loading screen, which hands over to scene 3 within the 2 s waited
				// next.
				Assert.Equal(1, Application.loadedLevel);
				EngineHost.Wait(2);
				Assert.Equal(3, Application.loadedLevel);
			}
		}

		// Each visit to the door subscribes the OK handler once only (GoToRace.GoToDoor).
		[Fact]
		public void DoorBackDoorConfirmSpendsOneFuel()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage();
				TapAndWait("DoorHotspot");
				TapAndWait("BackButton");
				// A second visit must not add a second OK handler: two handlers would spend two
				// fuel and leave 3.
				TapAndWait("DoorHotspot");
				TapAndWait("Map1", 0);
				TapAndWait("RaceConfirmationWindow/OkButton", 0.5f);
				Assert.Equal(4, MetaGame.instance.Fuel);
			}
		}

		// The map picker hidden and shown again still answers its map taps.
		[Fact]
		public void MapsAnswerAfterThePickerIsShownAgain()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage();
				TapAndWait("DoorHotspot");
				// Turning the picker off and on again must keep Map1 answering taps.
				GarageManager.instance.MapSelector.gameObject.SetActive(false);
				GarageManager.instance.MapSelector.gameObject.SetActive(true);
				TapAndWait("Map1", 0);
				Assert.True(GarageManager.instance.IsRaceConfirmationOpened);
			}
		}

		[Fact]
		public void NoFuelOpensTheBuyFuelWindowInsteadOfTheDoor()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() => PlayerPrefs.SetInt("fuel", 0));
				TapAndWait("DoorHotspot");
				Assert.True(GarageManager.instance.IsBuyFuelWindowOpened);
				// The camera stays at Default and the maps stay hidden, so the door location was
				// never entered.
				Assert.Equal(CameraLocations.Default, GarageManager.instance.CurrentLocation);
				Assert.False(Player.Find("Map1").activeSelf);
			}
		}

		// A refused door while the camera heads home from the car lets the move finish; at the car
		// station a refused door leaves the turned car with its rotator.
		[Fact]
		public void ARefusedDoorLeavesTheCameraMoveAndTheRotator()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() => PlayerPrefs.SetInt("fuel", 0));
				GarageManager garage = GarageManager.instance;
				TapAndWait("CarHotspot");
				// The 0.3 s wait lets the door tap land while the camera is still heading home.
				TapAndWait("BackButton", 0.3f);
				TapAndWait("DoorHotspot");
				Assert.True(garage.IsBuyFuelWindowOpened);
				Assert.False(garage.CameraTransiting);
				// The refused door did not stop the move, which ended at the default position.
				Assert.Equal(garage.CameraRelocator.defaultTransform.position, Camera.main.transform.position);

				garage.ShowBuyFuelWindow(false);
				TapAndWait("CarHotspot");
				Transform car = garage.CarHolderManager.transform;
				// The car is turned by hand; panning to the door must leave it at 90 degrees,
				// checked to one decimal place.
				car.rotation = Quaternion.Euler(0, 90, 0);
				garage.CameraRelocator.PanToLocation(CameraLocations.Door);
				EngineHost.Wait(1);
				Assert.Equal(90, car.eulerAngles.y, 1);
			}
		}

		[Fact]
		public void LockedMapIsBoughtWithGold()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() => PlayerPrefs.SetInt("diamonds", 5));
				TapAndWait("DoorHotspot");
				// The gold icon marks Map2 as locked.
				Assert.True(Player.Find("Map2/Sprite/GoldIcon").activeSelf);
				TapAndWait("Map2", 0);
				Assert.Equal("Unlock this map with gold?", Text("MessegeWindow/MessegeText"));
				Assert.Equal("- 1", Text("MessegeWindow/GoldAmount"));

				TapAndWait("MessegeWindow/YesButton", 0);
				// The price is one gold, so 5 golds become 4, and Map2's flag is saved under index
				// 1.
				Assert.Equal(4, MetaGame.instance.Golds);
				Assert.Equal(1, PlayerPrefs.GetInt("mapunlocked1"));
				Assert.False(Player.Find("Map2/Sprite/GoldIcon").activeSelf);
				TapAndWait("Map2", 0);
				// Once unlocked, Map2 goes straight to its race confirmation for scene 4.
				Assert.Equal(4, ScenesComunicator.DestinationSceneIndex);
				Assert.True(GarageManager.instance.IsRaceConfirmationOpened);
			}
		}

		[Fact]
		public void LockedMapWithoutEnoughGoldIsRefused()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() => PlayerPrefs.SetInt("diamonds", 2));
				TapAndWait("DoorHotspot");
				TapAndWait("Map3", 0);
				Assert.Equal("Not enough gold to unlock this map.", Text("MessegeWindow/MessegeText"));
				Assert.False(Player.Find("MessegeWindow/YesButton").activeSelf);
				// Only OK is offered, and it leaves the golds, the flag and the race confirmation
				// untouched.
				TapAndWait("MessegeWindow/OkButton", 0);
				Assert.Equal(2, MetaGame.instance.Golds);
				Assert.Equal(0, PlayerPrefs.GetInt("mapunlocked2"));
				Assert.False(GarageManager.instance.IsRaceConfirmationOpened);
			}
		}

		// A map without a saved flag is unlocked by the player's level (GeneralSettings), and the
		// flag is then saved.
		[Fact]
		public void MapsUnlockByLevelWhenNoFlagIsSaved()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() => PlayerPrefs.SetInt("level", 3));
				// Level 3 unlocks Map2 but not Map3; a missing mapunlocked2 would also read 0.
				Assert.Equal(1, PlayerPrefs.GetInt("mapunlocked1"));
				Assert.Equal(0, PlayerPrefs.GetInt("mapunlocked2"));
				Assert.False(Player.Find("Map2/Sprite/GoldIcon").activeSelf);
				Assert.True(Player.Find("Map3/Sprite/GoldIcon").activeSelf);
			}
		}
	}
}
