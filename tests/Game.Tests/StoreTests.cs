/*
 * Checks the garage store. Tests open it from its icons, tap items and deliver test receipts
 * through SmartIAPAgent. They check PlayerPrefs, the visible graphics and the log lines. A
 * purchase takes effect only when its receipt arrives, never from the tap alone. Open taps an icon
 * and allows half a second, Item finds the first item of a type in the popup, and Tap fires a UI
 * item and runs one frame.
 */
using System;
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.OnScreen;

namespace Game.Tests
{
	public class StoreTests
	{
		static void Open(string icon)
		{
			Assert.True(Player.Tap(icon));
			EngineHost.Wait(0.5f);
		}

		static T Item<T>() where T : BaseStoreItem
		{
			return GarageManager.instance.StorePopUp.ContentContainer.GetComponentInChildren<T>();
		}

		static void Tap(tk2dUIItem button)
		{
			// SimulateTap returning false means the item refused the tap; this helper fails the
			// test in that case.
			Assert.True(button.SimulateTap());
			EngineHost.Frame();
		}

		[Fact]
		public void StoreOpensOnEachTabAndCloses()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage();
				GarageManager garage = GarageManager.instance;
				Open("StoreButton");
				Assert.True(garage.IsStoreMenuOpened);
				// The paid tab holds four items; the freebies tab holds three.
				Assert.Equal(4, garage.StorePopUp.ContentContainer.childCount);
				Assert.Equal("$ 0.99", Item<CoinPackItem>().ButtonText.text);
				Assert.True(Player.Find("RestoreButton").activeSelf);
				Assert.True(Player.Tap("CurrencyTab"));
				// The tapped tab moves forward to z −0.2.
				Assert.Equal(-0.2f, Player.Find("CurrencyTab").transform.localPosition.z, 3);

				Open("FreebiesButton");
				Assert.Equal(3, garage.StorePopUp.ContentContainer.childCount);
				Assert.Equal("Like our page", Item<LikeNitroPageItem>().ButtonText.text);
				Assert.False(Player.Find("RestoreButton").activeSelf);
				Assert.True(Player.Find("FreebiesTitle").activeSelf);

				// Tapping the popup's background closes the store, as the Back button does.
				Tap(garage.StorePopUp.BackGround);
				Assert.False(garage.IsStoreMenuOpened);
				Open("StoreButton");
				Open("BackButton");
				Assert.False(garage.IsStoreMenuOpened);
			}
		}

		[Fact]
		public void FuelWindowsInfiniteFuelGoesToTheStore()
		{
			using (GameRun run = new GameRun())
			{
				// Fuel is set to 2 before the garage loads, so the fuel button leads to the
				// buy-fuel window.
				run.OpenGarage(() => PlayerPrefs.SetInt("fuel", 2));
				Open("Fuel/FuelButton");
				Open("InfiniteFuelButton");
				Open("MessegeWindow/YesButton");
				Assert.True(GarageManager.instance.StorePopUp.IsOpened);
				Assert.False(GarageManager.instance.IsBuyFuelWindowOpened);
				Assert.NotNull(Item<InfinityFuelItem>());
			}
		}

		// Unpaid, a tap only asks the store for the lowercased sku; the test's receipt for that sku
		// grants the item's effect.
		[Theory]
		[InlineData(typeof(CoinPackItem), "nitrogoldpack", "diamonds", 5)]
		[InlineData(typeof(RemoveAdsItem), "nitroremoveads", "Store_NitroRemoveAds", 1)]
		[InlineData(typeof(InfinityFuelItem), "nitroinfinitefuel", "fuel", 5)]
		[InlineData(typeof(PowerGloveItem), "nitropowerglove", "Store_NitroPowerGlove", 1)]
		public void TapGrantsNothingUnpaidAndTheReceiptGrantsTheItem(Type type, string sku, string key, int granted)
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage(() => PlayerPrefs.SetInt("fuel", 2));
				Open("StoreButton");
				// The key's value is read before the tap to show the tap alone changes nothing.
				int before = PlayerPrefs.GetInt(key);
				Tap(((BaseStoreItem)GarageManager.instance.StorePopUp.ContentContainer.GetComponentInChildren(type)).Button);
				Assert.Contains("purchase of " + sku + " requested", run.Log.ToString());
				EngineHost.Wait(1);
				Assert.Equal(before, PlayerPrefs.GetInt(key));

				SmartIAPAgent.DeliverReceiptForTest(sku);
				// The pref ends at the granted value: fuel goes from 2 to 5.
				Assert.Equal(granted, PlayerPrefs.GetInt(key));
				Assert.DoesNotContain("Exception:", run.Log.ToString());
			}
		}

		[Fact]
		public void BoughtInfiniteFuelStaysBoughtInTheNextRun()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage();
				Open("StoreButton");
				// Tapping only requests the purchase, so the fuel bar still shows until the
				// receipt arrives.
				Tap(Item<InfinityFuelItem>().Button);
				Assert.True(Shown("Fuel/fillingBar"));
				Assert.False(Shown("Fuel/InfiniteFuel"));
				SmartIAPAgent.DeliverReceiptForTest("nitroinfinitefuel");
				Assert.True(Shown("Fuel/InfiniteFuel"));
				Assert.False(Shown("Fuel/fillingBar"));

				// A fresh garage load still shows the fuel as bought, and the item refuses a
				// second tap.
				run.OpenGarage();
				Open("StoreButton");
				InfinityFuelItem item = Item<InfinityFuelItem>();
				Assert.True(item.Bought);
				Assert.True(item.BoughtGraphics.gameObject.activeSelf);
				Assert.False(item.Button.SimulateTap());
				Assert.True(MetaGame.instance.InfiniteFuel);
			}
		}

		// The glove counts down 24 h from the purchase, reaches the race as PowerGloveMode, and
		// expires when the store is built (garage load) or the garage unloads after 24 h.
		[Fact]
		public void PowerGloveReachesTheRaceAndExpiresAfter24Hours()
		{
			using (GameRun run = new GameRun())
			{
				// The time a day before the test starts, saved later as the purchase time to force
				// expiry.
				string dayAgo = DateTime.Now.AddHours(-24).ToString();
				run.OpenGarage();
				Open("StoreButton");
				PowerGloveItem glove = Item<PowerGloveItem>();
				Tap(glove.Button);
				SmartIAPAgent.DeliverReceiptForTest("nitropowerglove");
				EngineHost.Frames(2);
				// Two frames after the receipt, the timer shows just under 24 hours.
				Assert.StartsWith("23:59:", glove.TimerText.text);
				EngineHost.Boot(3);
				Assert.True(SceneManager.instance.PowerGloveMode);

				PlayerPrefs.SetString("powerGlovePurchaseTime", dayAgo);
				// Loading the garage checks the glove's age and clears Store_NitroPowerGlove.
				EngineHost.Boot(2);
				EngineHost.Frame();
				Assert.Equal(0, PlayerPrefs.GetInt("Store_NitroPowerGlove"));
				Open("StoreButton");
				// The button text is visible again, so the glove can be bought again.
				Assert.True(Item<PowerGloveItem>().ButtonText.gameObject.activeSelf);

				Tap(Item<PowerGloveItem>().Button);
				SmartIAPAgent.DeliverReceiptForTest("nitropowerglove");
				PlayerPrefs.SetString("powerGlovePurchaseTime", dayAgo);
				// This time the garage unloads into the race, which expires the glove, so the race
				// starts without PowerGloveMode.
				EngineHost.Boot(3);
				Assert.Equal(0, PlayerPrefs.GetInt("Store_NitroPowerGlove"));
				Assert.False(SceneManager.instance.PowerGloveMode);
			}
		}

		[Fact]
		public void FreebiesOpenThePageAndTheMarket()
		{
			using (GameRun run = new GameRun())
			{
				run.OpenGarage();
				Open("FreebiesButton");
				Tap(Item<LikeNitroPageItem>().Button);
				// Each freebie logs an OpenURL call instead of leaving the app.
				Assert.Contains("OpenURL: fb://page/YOUR_FACEBOOK_PAGE_ID", run.Log.ToString());
				Tap(Item<RateGameItem>().Button);
				Assert.Contains("OpenURL: market://details?id=YOUR_ANDROID_APP_ID", run.Log.ToString());
			}
		}

		// The SKU fixer, kept from the boot scene with the billing agent, lowercases the agent's
		// lists, refreshes the items once the store reports its item data failed, then goes.
		[Fact]
		public void SkuFixerLowercasesAndRefreshesOnce()
		{
			using (GameRun run = new GameRun())
			{
				run.NewRun();
				// Player.Start boots the first scene, where the agent and the fixer are created.
				Player.Start();
				SmartIAPAgent agent = Player.Find("SmartIAPAgent").GetComponent<SmartIAPAgent>();
				Assert.Equal(new[] { "nitroremoveads", "nitroinfinitefuel" }, agent.nonconsumableProductSkus);
				EngineHost.Frames(3);
				// The refresh is logged with two consumable and two non-consumable items.
				Assert.Contains("refresh of 2 consumable, 2 non-consumable", run.Log.ToString());
				// After the refresh, the agent's object can no longer be found.
				Assert.Null(Player.Find("SmartIAPAgent"));
			}
		}
	}
}
