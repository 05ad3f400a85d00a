using System;
using System.IO;
using System.Text;
using Example;
using UnityEngine;
using Xunit;

// The engine is one world per process, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// A test's own run of the game through the example's player, with its own preferences file.
	public class GameRun : IDisposable
	{
		public readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

		// What the game logged since the last NewRun.
		public readonly StringBuilder Log = new StringBuilder();

		// Starts a new run (a new launch of the app) on this test's preferences and boots scene 0.
		public void Launch()
		{
			Player.NewRun(PrefsFile);
			Player.Start();
		}

		// A new run whose log goes to Log, on the preferences savedPrefs saves before anything boots.
		public void NewRun(Action savedPrefs = null)
		{
			Player.NewRun(PrefsFile);
			Log.Clear();
			EngineHost.Log = line => Log.AppendLine(line);
			if (savedPrefs != null)
				savedPrefs();
		}

		// A new run booted straight into a scene.
		public void Open(int scene, Action savedPrefs = null)
		{
			NewRun(savedPrefs);
			EngineHost.Boot(scene);
		}

		// A launch straight into the garage, its tutorial skipped, on the given saved preferences.
		public void OpenGarage(Action savedPrefs = null)
		{
			Open(2, SkipTutorial(savedPrefs));
			EngineHost.Frames(3);
		}

		// From the boot scene, as the phone starts the app, through the loading screen (English
		// picked) to the garage, its tutorial skipped.
		public void LaunchToGarage(Action savedPrefs = null)
		{
			NewRun(SkipTutorial(savedPrefs));
			Player.Start();
			EngineHost.Wait(1);
			// From here the log holds what the garage's launch did.
			Log.Clear();
			Assert.True(Player.Tap("EnglishBTN"));
			EngineHost.Frames(3);
			Assert.Equal(2, Application.loadedLevel);
		}

		static Action SkipTutorial(Action savedPrefs)
		{
			return () =>
			{
				PlayerPrefs.SetInt("Tutorial_HasSkipped", 1);
				if (savedPrefs != null)
					savedPrefs();
			};
		}

		public void Dispose()
		{
			File.Delete(PrefsFile);
		}
	}

	// What the tests read and tap on screen, by the names the player's commands take.
	public static class OnScreen
	{
		public static void Tap(string name)
		{
			Assert.True(Player.Tap(name), "tap " + name);
		}

		public static void TapAndWait(string name, float seconds = 1.5f)
		{
			Tap(name);
			EngineHost.Wait(seconds);
		}

		public static bool Shown(string name)
		{
			return Player.Find(name).activeInHierarchy;
		}

		public static tk2dTextMesh TextMesh(string name)
		{
			return Player.Find(name).GetComponent<tk2dTextMesh>();
		}

		public static string Text(string name)
		{
			return TextMesh(name).text;
		}
	}
}
