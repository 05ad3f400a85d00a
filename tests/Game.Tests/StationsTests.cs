/*
 * Checks the garage stations: the hotspots that pan the camera, the stats and credits posters, and
 * the Escape quit dialog. Tests open the garage through GameRun, then tap hotspots and buttons
 * with TapAndWait. They read GarageManager's current location, the spotlight intensities from
 * Light and the poster rows from Row. Back steps out one level at a time, first from a poster and
 * then from a station.
 */
using System;
using System.Collections.Generic;
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.OnScreen;

namespace Game.Tests
{
	public class StationsTests
	{
		static float Light(string spot)
		{
			return Player.Find(spot).GetComponent<Light>().intensity;
		}

		[Theory]
		[InlineData("CarHotspot", CameraLocations.Car, "CarSpot")]
		[InlineData("DoorHotspot", CameraLocations.Door, "DoorSpot")]
		[InlineData("OptionsHotspot", CameraLocations.Options, "TableSpot")]
		[InlineData("PerformanceHotspot", CameraLocations.Stats, "WallSpot")]
		public void HotspotPansToItsStationAndBackReturnsHome(string hotspot, CameraLocations station, string litSpot)
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage();
				// Three seconds is enough for the pan to finish, so CameraTransiting is already
				// false.
				TapAndWait(hotspot, 3);
				GarageManager garage = GarageManager.instance;
				Assert.Equal(station, garage.CurrentLocation);
				Assert.False(garage.CameraTransiting);
				foreach (string spot in new[] { "CarSpot", "TableSpot", "WallSpot", "DoorSpot" })
					Assert.Equal(spot == litSpot ? 1f : 0f, Light(spot), 1);
				Assert.False(Player.Find("PosterLabel").activeInHierarchy);
				// Hotspot colliders are off while away from home, so they cannot be tapped.
				Assert.False(garage.TouchCollidersGroup.activeSelf);

				TapAndWait("BackButton");
				Assert.Equal(CameraLocations.Default, garage.CurrentLocation);
				Assert.True(Player.Find("PosterLabel").activeInHierarchy);
				Assert.True(garage.TouchCollidersGroup.activeSelf);
				// Back returns the camera to exactly the default position.
				Assert.Equal(garage.CameraRelocator.defaultTransform.position, Camera.main.transform.position);
			}
		}

		// The stats poster lists the saved statistics under their words; Back closes the poster
		// first and leaves the wall only on the second press.
		[Fact]
		public void StatsPosterShowsSavedStatisticsAndBackClosesItFirst()
		{
			using (GameRun run = new GameRun())
			{
				// The statistics are saved before the garage loads, so the poster reads them when
				// it is built.
				run.OpenGarage(() =>
				{
					PlayerPrefs.SetInt("statistics_AIMatches", 12);
					PlayerPrefs.SetInt("statistics_Kills", 30);
				});
				TapAndWait("PerformanceHotspot");
				TapAndWait("StatsHotspot");
				GarageManager garage = GarageManager.instance;
				Assert.True(Player.Find("StatsPoster").activeSelf);
				Transform rows = Player.Find("StatsPoster").GetComponent<StatsPosterMenuLayout>().StatsContainer.transform;
				Assert.Equal(10, rows.childCount);
				Assert.Equal("Matches played 12", Row(rows.GetChild(0)));
				Assert.Equal("Kills 30", Row(rows.GetChild(5)));
				Assert.Equal(-1.5f, rows.GetChild(5).localPosition.y, 3);
				// A statistic with no saved value shows 0.
				Assert.Equal("Wins 0", Row(rows.GetChild(9)));

				TapAndWait("BackButton");
				// The first Back only closes the poster and keeps the camera at the wall.
				Assert.Null(garage.CurrentPosterMenu);
				Assert.False(Player.Find("StatsPoster").activeSelf);
				Assert.Equal(CameraLocations.Stats, garage.CurrentLocation);
				TapAndWait("BackButton");
				Assert.Equal(CameraLocations.Default, garage.CurrentLocation);
			}
		}

		/// <summary>
		/// Joins a row's Label and Value texts with a space, for example "Kills 30".
		/// </summary>
		static string Row(Transform row)
		{
			return row.Find("Label").GetComponent<tk2dTextMesh>().text + " " + row.Find("Value").GetComponent<tk2dTextMesh>().text;
		}

		[Fact]
		public void CreditsPosterListsItsNames()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage();
				TapAndWait("PerformanceHotspot");
				TapAndWait("CreditsHotspot");
				Transform rows = Player.Find("CreditsPoster").GetComponent<CreditMenuLayout>().CreditContainer.transform;
				Assert.Same(Player.Find("CreditsPoster").GetComponent<PosterMenu>(), GarageManager.instance.CurrentPosterMenu);
				Assert.Equal(4, rows.childCount);
				Assert.Equal("Design and programming", rows.GetChild(0).Find("Label").GetComponent<tk2dTextMesh>().text);
				Assert.Equal("Thanks for playing!", rows.GetChild(3).Find("Label").GetComponent<tk2dTextMesh>().text);
			}
		}

		// Escape pans home and asks whether to quit: No closes the dialog, Yes quits.
		[Fact]
		public void EscapeAsksToQuit()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage();
				List<string> log = new List<string>();
				// Log lines are collected so the test can see whether Application.Quit was called.
				EngineHost.Log = log.Add;
				TapAndWait("OptionsHotspot");
				EngineHost.PressKey(KeyCode.Escape);
				EngineHost.Wait(1.5f);
				Assert.Equal(CameraLocations.Default, GarageManager.instance.CurrentLocation);
				Assert.True(Player.Find("MessegeWindow").activeSelf);
				Assert.Equal("Do you want to quit the game?", Player.Find("MessegeWindow/MessegeText").GetComponent<tk2dTextMesh>().text);

				TapAndWait("MessegeWindow/NoButton", 0.1f);
				Assert.False(Player.Find("MessegeWindow").activeSelf);
				// Answering No closes the dialog without quitting.
				Assert.DoesNotContain("Application.Quit", log);

				EngineHost.PressKey(KeyCode.Escape);
				// Two frames let the dialog open again before Yes is tapped.
				EngineHost.Frames(2);
				TapAndWait("MessegeWindow/YesButton", 0.1f);
				Assert.Contains("Application.Quit", log);
			}
		}
	}
}
