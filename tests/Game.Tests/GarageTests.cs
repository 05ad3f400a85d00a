/*
 * Checks what the garage builds and stores when it opens: first-run ownership and defaults, a
 * rebuilt saved selection, and stash values credited into silvers and golds after a delay. The
 * crediting is also checked after reopening from the same prefs file. Each test seeds PlayerPrefs
 * in OpenGarage's callback, then reads GarageManager, MetaGame and PlayerPrefs.
 */
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.OnScreen;

namespace Game.Tests
{
	public class GarageTests
	{
		static string GloveModel(GarageCar car)
		{
			return car.GetComponentInChildren<GC_GloveComponent>().ObservedObject.name;
		}

		[Fact]
		public void FirstRunOwnsTierZeroAndBuildsBodyZero()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage();
				GarageCar car = GarageManager.instance.CurrentCar;
				// With no prefs, the first run owns tier 0 of every part. The -1 defaults prove
				// that Owned_Gloves1 and the GCC_ selections were written as 0, not left absent.
				Assert.Equal(1, PlayerPrefs.GetInt("ApplicationPlayed"));
				foreach (string part in new[] { "CarBody", "CarTexture", "Wheel", "Gloves", "Skids", "HiddenLights", "TCores" })
					Assert.Equal(1, PlayerPrefs.GetInt("Owned_" + part + "0"));
				Assert.Equal(0, PlayerPrefs.GetInt("Owned_Gloves1", -1));
				Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, new[] { car.Body.Type, car.Body.Texture, car.Glove.Type, car.Skid.Type, car.HiddenLight.Type, car.TCore.Type });
				Assert.Same(Player.Find("CarHolder").transform, car.transform.parent);
				Assert.Equal("Glove0(Clone)", GloveModel(car));
				foreach (string key in new[] { "GCC_body", "GCC_texture", "GCC_glove", "GCC_tcore", "GCC_skid", "GCC_hiddenlight", "GCC_wheel0", "GCC_wheel7" })
					Assert.Equal(0, PlayerPrefs.GetInt(key, -1));
			}
		}

		[Fact]
		public void SavedOwnedSelectionIsBuilt()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() =>
				{
					PlayerPrefs.SetInt("ApplicationPlayed", 1);
					PlayerPrefs.SetInt("Owned_CarBody1", 1);
					PlayerPrefs.SetInt("Owned_Gloves1", 1);
					PlayerPrefs.SetInt("GCC_body", 1);
					PlayerPrefs.SetInt("GCC_glove", 1);
				});
				// With owned body 1 and glove 1 saved as the selection, the garage builds
				// GarageCar1 with the Glove1 model and keeps the saved values.
				GarageCar car = GarageManager.instance.CurrentCar;
				Assert.Equal("GarageCar1(Clone)", car.name);
				Assert.Equal(1, car.Body.Type);
				Assert.Equal(1, car.Glove.Type);
				Assert.Equal("Glove1(Clone)", GloveModel(car));
				Assert.Equal(1, PlayerPrefs.GetInt("GCC_body"));
				Assert.Equal(1, PlayerPrefs.GetInt("GCC_glove"));
			}
		}

		[Fact]
		public void StashIsCreditedTwoSecondsAfterTheGarageLoads()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() =>
				{
					PlayerPrefs.SetFloat("stash_collectable_coins", 100);
					PlayerPrefs.SetFloat("stash_collectable_diamonds", 7);
				});
				// At 1.5 s nothing is added to the starting 1000 silvers and 0 golds. By 2.5 s,
				// 100 silvers and 7 golds have been credited.
				EngineHost.Wait(1.5f);
				Assert.Equal(1000, MetaGame.instance.Silvers);
				Assert.Equal(0, MetaGame.instance.Golds);
				EngineHost.Wait(1);
				Assert.Equal(1100, MetaGame.instance.Silvers);
				Assert.Equal(7, MetaGame.instance.Golds);

				// Reopening from the same prefs file shows the stash keys zeroed and the new
				// totals stored.
				Player.NewRun(run.PrefsFile);
				Assert.Equal(0f, PlayerPrefs.GetFloat("stash_collectable_coins", -1));
				Assert.Equal(0f, PlayerPrefs.GetFloat("stash_collectable_diamonds", -1));
				Assert.Equal(1100, PlayerPrefs.GetInt("coins"));
				Assert.Equal(7, PlayerPrefs.GetInt("diamonds"));
			}
		}

		// MetaGame.ApplyStash (no factor, face value, is the test above): MVP and untouchable add up;
		// untouchable alone starts from 0, not 1.
		[Theory]
		[InlineData(1.5f, 0.5f, 200)]
		[InlineData(0f, 0.5f, 50)]
		public void StashMultiplier(float mvp, float untouchable, int credited)
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() =>
				{
					PlayerPrefs.SetFloat("stash_collectable_coins", 100);
					PlayerPrefs.SetFloat("stash_collectable_mvp", mvp);
					PlayerPrefs.SetFloat("stash_collectable_untouchable", untouchable);
				});
				// 2.5 s passes the crediting delay. 100 × (1.5 + 0.5) = 200, and 100 × 0.5 = 50.
				EngineHost.Wait(2.5f);
				Assert.Equal(1000 + credited, MetaGame.instance.Silvers);
			}
		}
	}
}
