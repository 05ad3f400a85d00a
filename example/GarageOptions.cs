using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The options table by the options hotspot: the sound, music, language and Facebook flags
		// (OptionItemTouchHandler; word ids in LanguageData), the table's sign (a title and a hint
		// that ArabicFlip swaps for right-to-left), and the FontSwitcher on the GarageManager that
		// gives every label the language's font; then the achievements (GarageAchievements.cs).
		// Needs the stations (the options hotspot, the stats wall).
		static void GarageOptions(GarageManager garage)
		{
			GarageAchievements();
			GameObject table = Obj("OptionsTable");
			table.transform.position = EngineHost.Find("OptionsHotspot").transform.position + new Vector3(0, 0.4f, 0);
			OptionFlag(table, "SoundFlag", 0.9f, OptionItemTouchHandler.OptionType.Sound, 403, 406, 407);
			OptionFlag(table, "MusicFlag", 0.3f, OptionItemTouchHandler.OptionType.Music, 404, 406, 407);
			OptionFlag(table, "LanguageFlag", -0.3f, OptionItemTouchHandler.OptionType.Language, 405, 408, 409);
			OptionFlag(table, "SocialFlag", -0.9f, OptionItemTouchHandler.OptionType.Social, 0, 410, 411).Mode = OptionItemTouchHandler.InteractionMode.Activation;

			// ArabicFlip takes the lower world x for the left: the title there, the hint at its right.
			tk2dTextMesh title = SignLabel(table, "OptionsTitle", 401, -0.6f, TextAnchor.MiddleRight);
			SignLabel(table, "OptionsHint", 402, 0.6f, TextAnchor.MiddleLeft).gameObject.AddComponent<ArabicFlip>().flipWith = title.gameObject;

			FontSwitcher fonts = garage.gameObject.AddComponent<FontSwitcher>();
			fonts.EnglishFontData = GameInfo.Instance.EnglishFont;
			fonts.ArabicFontData = GameInfo.Instance.ArabicFont;
		}

		// A flag: the touch handler with its collider (off, as the hidden flags are saved; OnShow
		// turns it on) and child 0, the bobbing flag with its sprite and label.
		static OptionItemTouchHandler OptionFlag(GameObject table, string name, float x, OptionItemTouchHandler.OptionType type, int title, params int[] values)
		{
			OptionItemTouchHandler option = Add<OptionItemTouchHandler>(name, table);
			option.transform.localPosition = new Vector3(x, 0, 0);
			BoxCollider collider = option.gameObject.AddComponent<BoxCollider>();
			collider.size = new Vector3(0.5f, 0.8f, 0.1f);
			collider.enabled = false;
			option.Type = type;
			option.TitleID = title;
			option.OptionValues = values;
			option.Speed = 2;
			option.YDistance = 0.1f;
			GameObject flag = Obj("Flag", option.gameObject);
			flag.AddComponent<tk2dSlicedSprite>();
			option.OptionLabel = Add<tk2dTextMesh>("Label", flag);
			return option;
		}

		static tk2dTextMesh SignLabel(GameObject table, string name, int textId, float x, TextAnchor anchor)
		{
			tk2dTextMesh label = Add<tk2dTextMesh>(name, table);
			label.transform.localPosition = new Vector3(x, 0.8f, 0);
			label.anchor = anchor;
			label.gameObject.AddComponent<LabelLanguageSwitcher>().textId = textId;
			return label;
		}
	}
}
