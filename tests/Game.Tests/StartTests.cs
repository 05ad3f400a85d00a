/*
 * Checks the boot scene, level 1, on the way to the garage, level 2. On the first launch a
 * language must be picked before the garage loads. On later launches the level waits for a tap on
 * the background instead. Both tests share one GameRun's prefs, and the second test relies on the
 * first launch saving a language.
 */
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void FirstRunPicksALanguageAndReachesTheGarage()
		{
			using (GameRun run = new GameRun())
			{
				run.Launch();
				EngineHost.Wait(1);
				Assert.Equal(1, Application.loadedLevel);
				Assert.True(Player.Find("ArabicBTN").activeInHierarchy);
				Assert.True(Player.Tap("ArabicBTN"));
				EngineHost.Frames(3);
				Assert.Equal(2, Application.loadedLevel);
				// Language_ holds the enum value of the chosen language.
				Assert.Equal((int)User.Languages.Arabic, PlayerPrefs.GetInt("Language_"));
			}
		}

		[Fact]
		public void LaterRunWaitsForATapOnTheBackground()
		{
			using (GameRun run = new GameRun())
			{
				run.Launch();
				EngineHost.Wait(1);
				Player.Tap("EnglishBTN");
				EngineHost.Frames(3);

				// The second launch reuses the prefs the first one saved, so the language selector
				// stays hidden.
				run.Launch();
				EngineHost.Wait(2);
				Assert.Equal(1, Application.loadedLevel);
				Assert.Equal("Touch the screen to continue", Player.Find("LoadingText").GetComponent<tk2dTextMesh>().text);
				Assert.False(Player.Find("LanguageSelector").activeSelf);
				Assert.True(Player.Tap("BackGround"));
				EngineHost.Frames(3);
				Assert.Equal(2, Application.loadedLevel);
			}
		}
	}
}
