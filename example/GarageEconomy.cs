using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The garage's economy pieces: the silver and gold counters (where the daily reward's and
		// the Facebook coin's flights end), the build label and frame-rate display, the XP bar's
		// fill speed, the fuel window's prices and its currency choice, and the Facebook coin.
		static void GarageEconomy(GarageManager garage, GameObject ui)
		{
			Transform silver = Counter<CoinGUI>("Silvers", ui);
			silver.gameObject.AddComponent<tk2dUIItem>();
			Transform gold = Counter<DiamondGUI>("Golds", ui);
			Set(garage.DailyReward, "UISilverIcon", silver);
			Set(garage.DailyReward, "UIGoldIcon", gold);

			FacebookReward facebook = Add<FacebookReward>("FacebookReward", ui);
			facebook.GoldPosition = gold;
			Blank(facebook);
			garage.FacebookReward = facebook;

			Add<ShowBuildName>("BuildName", ui).gameObject.AddComponent<tk2dTextMesh>();
			Blank(Add<FPSDisplayer>("FPS", ui));
			Set(garage.ExperienceBar, "XPSpeed", 3000f);

			// The gold and silver buttons sit in the hidden currency window, which the fill-tank
			// button opens by the message the scene's UI item sends.
			BuyFuelWindow window = garage.BuyFuelWindow;
			window.FuelGolds = 2;
			window.FuelSilvers = 200;
			window.BuyWithGoldButton.transform.parent = window.FuelCurrencyWindow.transform;
			window.BuyWithSilverButton.transform.parent = window.FuelCurrencyWindow.transform;
			window.FuelCurrencyWindow.SetActive(false);
			tk2dUIItem fill = Add<tk2dUIItem>("FillTankButton", window.gameObject);
			fill.gameObject.AddComponent<BoxCollider>();
			fill.OnClick += () => window.gameObject.SendMessage("FillTankButton_OnClick");
		}

		// A currency counter: its text, its earn/spend sound, under the parent that pulses on a gain.
		static Transform Counter<T>(string name, GameObject ui) where T : Component
		{
			T counter = Add<T>(name, Obj(name + "Icon", ui));
			Add<tk2dTextMesh>("Count", counter.gameObject);
			Sound(counter.gameObject, SoundData.Catagory_Sound.CatagoryEnum.EssentialSFX);
			return counter.transform;
		}
	}
}
