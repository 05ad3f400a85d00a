/*
 * Checks the garage's car station through taps and drags on its UI. It covers choosing bodies and
 * glove, paint and wheel tiers, buying them with silvers (the coins pref) or golds (the diamonds
 * pref), and what is saved or reverted on leaving. Owned_ keys record purchases, and GCC_ keys
 * record the saved selection, which the tests show is written only for owned parts. Most tests
 * reach the station through AtCarStation, whose callback seeds PlayerPrefs when the garage opens.
 * They then read results from PlayerPrefs, GarageManager and the shown objects. Several tests
 * change the loaded GarageCarComponents asset in place and check that the windows use the changed
 * data.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.OnScreen;

namespace Game.Tests
{
	public class CarStationTests
	{
		// The garage on saved preferences (first run already done), the car station reached by a
		// tap on the car hotspot.
		static void AtCarStation(GameRun run, Action savedPrefs = null)
		{
			// The callback runs inside OpenGarage, so these prefs are set when the garage loads.
			// ApplicationPlayed = 1 marks the run as not the first one.
			run.OpenGarage(() =>
			{
				PlayerPrefs.SetInt("ApplicationPlayed", 1);
				if (savedPrefs != null)
					savedPrefs();
			});
			// TapAndWait lets the move finish. The assert makes every test start from the car
			// location.
			TapAndWait("CarHotspot");
			Assert.Equal(CameraLocations.Car, GarageManager.instance.CurrentLocation);
		}

		static string Glove()
		{
			// Name of the glove model object on the current car, for example Glove1(Clone) for
			// tier 1.
			return GarageManager.instance.CurrentCar.GetComponentInChildren<GC_GloveComponent>().ObservedObject.name;
		}

		// Owned body 1: its menu, saved, skids shown; body 3 needs level 8: its star, no window;
		// body 2 (level 5): the buy window with its price, nothing saved.
		[Fact]
		public void ChoosingABodyShowsItsMenuItsLevelOrItsPrice()
		{
			using (GameRun run = new GameRun())
			{
				AtCarStation(run, () =>
				{
					PlayerPrefs.SetInt("level", 5);
					PlayerPrefs.SetInt("Owned_CarBody1", 1);
				});
				// Owned body 1 is worn and saved at once: GCC_body becomes 1 and the main menu
				// opens.
				Tap("CarCell(Clone)#1");
				GarageCar car = GarageManager.instance.CurrentCar;
				Assert.Equal(1, car.Body.Type);
				Assert.True(Shown("MainMenu"));
				Assert.Equal(1, PlayerPrefs.GetInt("GCC_body"));
				// After 0.6 s the new car stands at the origin and the old GarageCar0 object is
				// gone.
				EngineHost.Wait(0.6f);
				Assert.Equal(Vector3.zero, car.transform.position);
				Assert.Null(Player.Find("GarageCar0(Clone)"));
				Assert.True(car.GetComponentInChildren<GC_SkidComponent>().Skids[0].SkidObject.activeSelf);

				// Body 3 needs level 8 against the saved 5, so only its level star shows and every
				// customization window stays closed.
				Tap("CarCell(Clone)#3");
				Assert.True(Shown("CarCell(Clone)#3/LevelStar"));
				Assert.Equal("8", Text("CarCell(Clone)#3/LevelStar/LevelText"));
				Assert.All(GarageManager.instance.CarCustomizationManager.CustomizationWindows, w => Assert.False(w.gameObject.activeSelf));

				EngineHost.Wait(0.6f);
				// Body 2 is within level 5 but not owned. The car previews it as Type 2, while
				// GCC_body stays 1 and the buy window asks 10000 silvers or 100 golds.
				Tap("CarCell(Clone)#2");
				Assert.True(Shown("BuyCurrency"));
				Assert.Equal("10000", Text("BuyCurrency/SilverButton/PriceText"));
				Assert.Equal("100", Text("BuyCurrency/GoldButton/PriceText"));
				Assert.Equal(2, GarageManager.instance.CurrentCar.Body.Type);
				Assert.Equal(1, PlayerPrefs.GetInt("GCC_body"));
			}
		}

		[Fact]
		public void LeavingTheStationRestoresTheSavedBody()
		{
			using (GameRun run = new GameRun())
			{
				AtCarStation(run);
				Tap("CarCell(Clone)#2");
				EngineHost.Wait(0.6f);
				// Leaving after previewing unowned body 2 has three effects: GarageCar0 is rebuilt
				// from GCC_body 0, the preview car is destroyed, and the select border moves back
				// onto cell 0.
				TapAndWait("BackButton");
				Assert.Equal(CameraLocations.Default, GarageManager.instance.CurrentLocation);
				Assert.Equal("GarageCar0(Clone)", GarageManager.instance.CurrentCar.name);
				Assert.Null(Player.Find("GarageCar2(Clone)"));
				Assert.Equal(0, PlayerPrefs.GetInt("GCC_body"));
				Assert.Same(Player.Find("CarCell(Clone)#0").transform, Player.Find("selectBorder").transform.parent);
			}
		}

		// Silvers 1000 against 5000: red, and a tap does nothing; golds 55 against 50: bought. After
		// the purchase a tier window's Back returns to the main menu.
		[Fact]
		public void BuyingABodyWithGold()
		{
			using (GameRun run = new GameRun())
			{
				AtCarStation(run, () =>
				{
					PlayerPrefs.SetInt("level", 3);
					PlayerPrefs.SetInt("diamonds", 55);
				});
				Tap("CarCell(Clone)#1");
				// The price colour shows what can be paid: red for silvers with 1000 held, green
				// for golds with 55 held. Tapping the silver icon then opens no confirmation.
				Assert.Equal(Color.red, TextMesh("BuyCurrency/SilverButton/PriceText").color);
				Assert.Equal(Color.green, TextMesh("BuyCurrency/GoldButton/PriceText").color);
				Tap("BuyCurrency/SilverButton/CurrencyIcon");
				Assert.False(Shown("BuyConfirmation"));
				Tap("BuyCurrency/GoldButton/CurrencyIcon");
				// The confirmation shows 50. Confirming leaves 55 − 50 = 5 diamonds and silvers
				// untouched at 1000, and marks body 1 as owned and saved.
				Assert.Equal("50", Text("BuyConfirmation/price"));
				Tap("BuyConfirmation/ConfirmBuyButton");

				Assert.Equal(5, PlayerPrefs.GetInt("diamonds"));
				Assert.Equal(1000, MetaGame.instance.Silvers);
				Assert.Equal(1, PlayerPrefs.GetInt("Owned_CarBody1"));
				Assert.Equal(1, PlayerPrefs.GetInt("GCC_body"));
				// The logged event names body index 1 as Car2, one above the index.
				Assert.Contains("Player:Buy:Car2", GA.LoggedEvents);
				Assert.True(Shown("MainMenu"));
				Assert.False(Shown("BuyConfirmation"));
				AudioSource sound = GarageManager.instance.CarCustomizationManager.audio;
				Assert.Equal("Garage_InstallingNewPart", sound.clip.name);
				Assert.True(sound.isPlaying);

				// Item #1 opens the tiers window. Its Back, after 0.1 s, returns to the main menu
				// and keeps the car location.
				Tap("CustomizationItem(Clone)#1");
				Assert.True(Shown("TiersWindow"));
				TapAndWait("BackButton", 0.1f);
				Assert.True(Shown("MainMenu"));
				Assert.Equal(CameraLocations.Car, GarageManager.instance.CurrentLocation);
			}
		}

		[Fact]
		public void CancelChargesNothing()
		{
			using (GameRun run = new GameRun())
			{
				AtCarStation(run, () =>
				{
					PlayerPrefs.SetInt("level", 3);
					PlayerPrefs.SetInt("diamonds", 55);
				});
				Tap("CarCell(Clone)#1");
				Tap("BuyCurrency/GoldButton/CurrencyIcon");
				// Cancelling after choosing golds keeps all 55 golds, leaves body 1 unowned and
				// closes every customization window.
				Tap("BuyConfirmation/CancelBuyButton");
				Assert.Equal(55, MetaGame.instance.Golds);
				Assert.Equal(0, PlayerPrefs.GetInt("Owned_CarBody1"));
				Assert.All(GarageManager.instance.CarCustomizationManager.CustomizationWindows, w => Assert.False(w.gameObject.activeSelf));
			}
		}

		// A drag moves the strip by as much as the finger and it coasts there after the release; a
		// long one stops with the last cell's end at the strip's end.
		[Fact]
		public void DraggingTheStripScrollsItWithinItsCells()
		{
			using (GameRun run = new GameRun())
			{
				AtCarStation(run);
				Transform content = Player.Find("CarSelector/Content").transform;
				float rest = content.position.x;
				// World units per screen pixel: the orthographic size is half the view height, so
				// the value is 2 × size / Screen.height. With size 5 and 1000 pixels, a 60 pixel
				// drag is 0.6 units.
				float pixel = 2 * GarageManager.instance.UICamera.camera.orthographicSize / Screen.height;

				Assert.True(Player.Drag("CarSelector", -60, 0));
				float released = content.position.x;
				// The content keeps moving left after release and settles 60 pixels' worth left of
				// rest, to 1 decimal.
				EngineHost.Wait(3);
				Assert.True(content.position.x < released);
				Assert.Equal(rest - 60 * pixel, content.position.x, 1);

				// A drag far past the end stops when the right edge of the last cell's icon meets
				// the selector collider's right edge, to 3 decimals.
				Player.Drag("CarSelector", -2000, 0);
				EngineHost.Wait(3);
				float end = Player.Find("CarCell(Clone)#4/Icon").GetComponent<Renderer>().bounds.max.x;
				Assert.Equal(Player.Find("CarSelector").GetComponent<Collider>().bounds.max.x, end, 3);
			}
		}

		// Switching to an owned body keeps the saved TCore (GarageManager.SetNewCar).
		[Fact]
		public void SwitchingBodiesKeepsTheSavedTCore()
		{
			using (GameRun run = new GameRun())
			{
				AtCarStation(run, () =>
				{
					PlayerPrefs.SetInt("Owned_CarBody1", 1);
					PlayerPrefs.SetInt("Owned_TCores2", 1);
					PlayerPrefs.SetInt("GCC_tcore", 2);
				});
				// Owned body 1 keeps the saved TCore 2, both on the car and in GCC_tcore, instead
				// of going back to 0.
				Tap("CarCell(Clone)#1");
				Assert.Equal(2, GarageManager.instance.CurrentCar.TCore.Type);
				Assert.Equal(2, PlayerPrefs.GetInt("GCC_tcore"));
			}
		}

		// Glove tiers: names, the worn one highlighted, buy icons on those not owned; an unowned
		// tier is worn but not saved, an owned one is saved.
		[Fact]
		public void PickingATierShowsItAndSavesItOnlyWhenOwned()
		{
			using (GameRun run = new GameRun())
			{
				AtCarStation(run, () => PlayerPrefs.SetInt("Owned_Gloves1", 1));
				// Customization item #1 is the glove. Its window lists exactly four tiers, #0 to
				// #3.
				Assert.Equal("Glove", Text("CustomizationItem(Clone)#1/Title"));
				Tap("CustomizationItem(Clone)#1");
				Assert.Equal("Glove", Text("TiersWindow/ScrollAreaTitle"));
				Assert.Null(Player.Find("TierItem(Clone)#4"));
				string[] names = { "Basic", "Advanced", "Pro", "Elite" };
				// Tier 0 is highlighted as worn. Tiers 0 and 1 show no buy icon, while tiers 2 and
				// 3 do.
				for (int i = 0; i < 4; i++)
				{
					Assert.Equal(names[i], Text("TierItem(Clone)#" + i + "/title"));
					Assert.Equal(i == 0, Shown("TierItem(Clone)#" + i + "/highlight"));
					Assert.Equal(i >= 2, Shown("TierItem(Clone)#" + i + "/BuyIcon"));
				}

				// Unowned tier 2 is put on and highlighted, but GCC_glove stays 0. Owned tier 1 is
				// put on and saved as 1.
				Tap("TierItem(Clone)#2/title");
				Assert.Equal("Glove2(Clone)", Glove());
				Assert.True(Shown("TierItem(Clone)#2/highlight"));
				Assert.Equal(0, PlayerPrefs.GetInt("GCC_glove"));
				Tap("TierItem(Clone)#1/title");
				Assert.Equal("Glove1(Clone)", Glove());
				Assert.Equal(1, PlayerPrefs.GetInt("GCC_glove"));
			}
		}

		[Fact]
		public void BuyingATierWithSilvers()
		{
			using (GameRun run = new GameRun())
			{
				AtCarStation(run, () => PlayerPrefs.SetInt("coins", 1500));
				Tap("CustomizationItem(Clone)#1");
				// Tapping the buy icon also puts tier 1 on before any purchase. Its price is 1000
				// silvers or 10 golds.
				Tap("TierItem(Clone)#1/BuyIcon");
				Assert.Equal("Glove1(Clone)", Glove());
				Assert.Equal("1000", Text("BuyCurrency/SilverButton/PriceText"));
				Assert.Equal("10", Text("BuyCurrency/GoldButton/PriceText"));
				Tap("BuyCurrency/SilverButton/CurrencyIcon");
				Tap("BuyConfirmation/ConfirmBuyButton");

				// 1500 − 1000 = 500 coins are left. The event names index 1 as tier2, and the
				// window stays open with only tier 1's buy icon gone.
				Assert.Equal(500, PlayerPrefs.GetInt("coins"));
				Assert.Equal(1, PlayerPrefs.GetInt("Owned_Gloves1"));
				Assert.Equal(1, PlayerPrefs.GetInt("GCC_glove"));
				Assert.Contains("Player:Buy:Glove:tier2", GA.LoggedEvents);
				Assert.True(Shown("TiersWindow"));
				Assert.False(Shown("TierItem(Clone)#1/BuyIcon"));
				Assert.True(Shown("TierItem(Clone)#2/BuyIcon"));
				Assert.Equal("Glove1(Clone)", Glove());
			}
		}

		[Fact]
		public void LeavingTheStationTakesOffAnUnownedTier()
		{
			using (GameRun run = new GameRun())
			{
				AtCarStation(run);
				Tap("CustomizationItem(Clone)#1");
				Tap("TierItem(Clone)#2/title");
				// The first Back closes the tiers window to the main menu, and the second leaves
				// the station. The unowned tier 2 is then replaced by tier 0, both as model and as
				// Type, and GCC_glove stays 0.
				TapAndWait("BackButton", 0.1f);
				Assert.True(Shown("MainMenu"));
				TapAndWait("BackButton");
				Assert.Equal(CameraLocations.Default, GarageManager.instance.CurrentLocation);
				Assert.Equal(0, GarageManager.instance.CurrentCar.Glove.Type);
				Assert.Equal("Glove0(Clone)", Glove());
				Assert.Equal(0, PlayerPrefs.GetInt("GCC_glove"));
			}
		}

		// Paint and wheel tiers are priced from the current body's own lists (here body 0's, made
		// dearer than body 2's), in the buy window and in the shop's buttons.
		[Fact]
		public void PaintAndWheelTiersArePricedFromTheCurrentBody()
		{
			using (GameRun run = new GameRun())
			{
				AtCarStation(run);
				GarageCarComponents.Body.CarBody body = GarageManager.instance.GarageCarAsset.Bodies.Types[0];
				body.VariationPrices[2] = new GarageCarComponents.Price { Silver = 3000, Gold = 30 };
				body.WheelPrices[2] = new GarageCarComponents.Price { Silver = 4000, Gold = 40 };
				// Item #0 is the paint list. Tier 2's buy icon shows body 0's changed paint price
				// of 3000 / 30.
				Tap("CustomizationItem(Clone)#0");
				Tap("TierItem(Clone)#2/BuyIcon");
				Assert.Equal("3000", Text("BuyCurrency/SilverButton/PriceText"));
				Assert.Equal("30", Text("BuyCurrency/GoldButton/PriceText"));
				// Relinking the same buy window to wheel tier 2 switches it to that body's wheel
				// price of 4000.
				Player.Find("BuyCurrency").GetComponent<CarCustomization_BuyCurrency>().LinkToCarComponent(CarComponents.Wheel, 2);
				Assert.Equal("4000", Text("BuyCurrency/SilverButton/PriceText"));

				// The shop's BuyButton reads the same lists: 30 golds for paint tier 2 and 4000
				// silvers for wheel tier 2.
				ShoppingCartManager shop = GarageManager.instance.BuyButton;
				shop.LinkToCarComponent(CarComponents.CarTexture, 2);
				Assert.Equal(30, shop.GoldButton.Price);
				shop.LinkToCarComponent(CarComponents.Wheel, 2);
				Assert.Equal(4000, shop.SilverButton.Price);
			}
		}

		// A catalogue grown to six glove tiers (more than its five bodies), each named, prices the sixth.
		[Fact]
		public void AGloveTierPastTheBodyCountHasItsPrice()
		{
			using (GameRun run = new GameRun())
			{
				AtCarStation(run);
				GarageCarComponents asset = GarageManager.instance.GarageCarAsset;
				GarageCarComponents.Price price = new GarageCarComponents.Price { Silver = 9000, Gold = 90 };
				// Each call adds a tier with one paint per body (each body's first) and one price
				// per body. It reuses tier 3's glove, skid and hidden light prefabs at 9000 / 90.
				// The two calls follow tiers #0 to #3, giving tiers 4 and 5.
				for (int i = 0; i < 2; i++)
					asset.AddNewTier(asset.Bodies.Types.Select(t => t.Variations[0]).ToArray(), asset.Bodies.Types.Select(t => price).ToArray(),
						asset.Gloves.Prefabs[3], price, asset.Skids.Prefabs[3], price, asset.HiddenLights.Prefabs[3], price);
				// One default TierNameStruct is appended. Tier #5 is then listed and priced at
				// 9000, although index 5 lies past the last of the five bodies.
				asset.TierNames = asset.TierNames.Append(new GarageCarComponents.TierNameStruct()).ToArray();
				Tap("CustomizationItem(Clone)#1");
				Tap("TierItem(Clone)#5/BuyIcon");
				Assert.Equal("9000", Text("BuyCurrency/SilverButton/PriceText"));
				GarageManager.instance.BuyButton.LinkToCarComponent(CarComponents.Glove, 5);
				Assert.Equal(90, GarageManager.instance.BuyButton.GoldButton.Price);
			}
		}

		// A tier added to a catalogue with no car bodies gets one body to hold its paint.
		[Fact]
		public void ATierAddedWithoutBodiesGetsABodyForItsPaint()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage();
				GarageCarComponents asset = GarageManager.instance.GarageCarAsset;
				Material paint = asset.Bodies.Types[0].Variations[1];
				GarageCarComponents.Price price = new GarageCarComponents.Price { Silver = 9000, Gold = 90 };
				// With Bodies.Types empty, AddNewTier must create exactly one body. Its first
				// paint is the given Material and its first paint price is the very Price passed
				// in. Since Assert.Same needs the same object, Price is a reference type that is
				// shared, not copied.
				asset.Bodies.Types = new GarageCarComponents.Body.CarBody[0];
				asset.AddNewTier(new[] { paint }, new[] { price }, asset.Gloves.Prefabs[3], price, asset.Skids.Prefabs[3], price, asset.HiddenLights.Prefabs[3], price);
				Assert.Same(paint, Assert.Single(asset.Bodies.Types).Variations[0]);
				Assert.Same(price, asset.Bodies.Types[0].VariationPrices[0]);
				// Gloves.Prices grows from the four tiers to five.
				Assert.Equal(5, asset.Gloves.Prices.Length);
			}
		}

		// The shop's currency and Yes buttons answer after the shop was disabled and enabled again.
		[Fact]
		public void TheShopButtonsAnswerAfterTheShopIsEnabledAgain()
		{
			using (GameRun run = new GameRun())
			{
				AtCarStation(run, () => PlayerPrefs.SetInt("coins", 1500));
				ShoppingCartManager shop = GarageManager.instance.BuyButton;
				shop.gameObject.SetActive(false);
				shop.gameObject.SetActive(true);
				// Glove tier 1 costs 1000 silvers. The icon opens the confirmation, and Yes leaves
				// 1500 − 1000 = 500 coins and marks the glove as owned.
				shop.LinkToCarComponent(CarComponents.Glove, 1);
				Tap("BuyButton/SilverButton/CurrencyIcon");
				Assert.True(shop.SilverButton.ConfirmationDisplayed);
				Tap("BuyButton/SilverButton/YesButton");
				Assert.Equal(500, PlayerPrefs.GetInt("coins"));
				Assert.Equal(1, PlayerPrefs.GetInt("Owned_Gloves1"));
			}
		}

		// A body whose paint is its second material shows the chosen texture there (GarageCar).
		[Fact]
		public void ATextureTierPaintsTheSecondMaterialOfATwoMaterialBody()
		{
			using (GameRun run = new GameRun())
			{
				AtCarStation(run);
				Renderer body = GarageManager.instance.CurrentCar.GetComponentInChildren<GC_BodyComponent>().ObservedObject.GetComponent<Renderer>();
				// Two copies of the current material make a two-material renderer. After picking
				// paint tier 1, the second slot must hold the material named Car0Paint1.
				body.materials = new[] { body.material, body.material };
				Tap("CustomizationItem(Clone)#0");
				Tap("TierItem(Clone)#1/title");
				Assert.Equal("Car0Paint1", body.materials[1].name);
			}
		}

		// A skid whose particle multiplier sits beside its own particle system, over a child
		// system: the width factor scales each system once.
		[Fact]
		public void ParticlesMultiplierScalesEachSystemOnce()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage();
				ParticleSystem own = Scenes.Add<ParticleSystem>("Skid");
				ParticleSystem child = Scenes.Add<ParticleSystem>("Smoke", own.gameObject);
				// Both start sizes begin at 1. After one frame both are 1.5, not 2.25 (1.5 × 1.5),
				// so no system was scaled twice.
				own.startSize = child.startSize = 1;
				ParticlesMultiplier multiplier = own.gameObject.AddComponent<ParticlesMultiplier>();
				multiplier.MultiplySize = true;
				multiplier.SizeFactor = 1.5f;
				EngineHost.Frame();
				Assert.Equal(1.5f, own.startSize);
				Assert.Equal(1.5f, child.startSize);
			}
		}
	}
}
