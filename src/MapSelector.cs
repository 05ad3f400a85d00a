/*
 * Shows the map buttons found among this object's children and marks each locked map with its gold
 * price and a dimmed tint. A click either opens the race confirmation window or goes to a gold
 * purchase dialog. Start builds three parallel arrays ordered by child position: buttons, price
 * labels and sprites. A button's index is therefore also its index into GeneralSettings' map list.
 * A purchase runs through the shared message window: the clicked index is kept in a field and read
 * back by the Yes callback, which charges the gold, unlocks the map and redraws the icons.
 */
using UnityEngine;

public class MapSelector : MonoBehaviour
{
	public bool Debug;
	public Color DisabledColor = Color.grey;
	/// <summary>
	/// Word IDs passed to GarageManager.GetWordByID for the dialog and confirmation texts.
	/// </summary>
	public int BuyWithGoldDialogIndex = 175;
	public int NotEnoughGoldDialogIndex = 175;
	public int UseFuelDialogIndex = 47;
	public int UseInfiniteFuelDialogIndex = 176;

	public tk2dBaseSprite FuelIcon;

	private int currentLevel = 0;

	private tk2dUIItem[] maps;
	private tk2dTextMesh[] lockText;
	private tk2dBaseSprite[] images;

	/// <summary>
	/// Map index awaiting the Yes answer of the purchase dialog; only the purchase branch of a
	/// click sets it.
	/// </summary>
	private int currentClickedMapIndex;

	private void Start()
	{
		// Passing true also finds items that are already inactive.
		maps = GetComponentsInChildren<tk2dUIItem>(true);
		lockText = new tk2dTextMesh[maps.Length];
		images = new tk2dBaseSprite[maps.Length];
		for (int i = 0; i < lockText.Length; i++)
		{
			// Each map item needs a child named "Sprite" carrying a tk2dBaseSprite, and that child
			// needs a "GoldIcon" child holding a text mesh; if either is missing, this access
			// throws.
			images[i] = maps[i].transform.FindChild("Sprite").gameObject.GetComponent<tk2dBaseSprite>();
			lockText[i] = images[i].transform.FindChild("GoldIcon").GetComponentInChildren<tk2dTextMesh>();

		}
		foreach (tk2dUIItem item in maps)
		{
			item.OnClickUIItem += Map_OnClickUIItem;
		}

		currentLevel = MetaGame.instance.Level;
		// Every map button starts hidden, so ShowDoorMaps(true) must be called from elsewhere
		// before any can be clicked.
		ShowDoorMaps(false);
		ShowLevelIcon();


	}
	private void Map_OnClickUIItem(tk2dUIItem obj)
	{
		// Stays 0 when the sender is not in the array, so an unknown item is treated as the first
		// map.
		int mapID = 0;
		for (int i = 0; i < maps.Length; i++)
		{
			if (obj == maps[i])
			{
				mapID = i;
				break;
			}
		}
		// Debug skips the lock check. The destination is the map's own MapIndex, not the button
		// position.
		if (GeneralSettings.Instance.Maps.IsMapUnlocked(mapID) || Debug)
		{
			ScenesComunicator.DestinationSceneIndex = GeneralSettings.Instance.Maps.MapList[mapID].MapIndex;

			ShowRaceConfirmationWindow();
		}

		else if (MetaGame.instance.Golds >= GeneralSettings.Instance.Maps.MapList[mapID].GoldRequirement)
		{
			currentClickedMapIndex = mapID;

			GarageManager.instance.MessegeWindow.ShowYesNoMessege(GarageManager.instance.GetWordByID(BuyWithGoldDialogIndex), CurrencyType.Golds, GeneralSettings.Instance.Maps.MapList[mapID].GoldRequirement, OnClickYesButton);
		}

		else
		{
			GarageManager.instance.MessegeWindow.ShowOkMessege(string.Format(GarageManager.instance.GetWordByID(NotEnoughGoldDialogIndex)), CurrencyType.Golds, GeneralSettings.Instance.Maps.MapList[mapID].GoldRequirement);
		}
	}
	private void OnClickYesButton()
	{
		// Gold is checked again because it may have changed while the dialog was open; 300 gold
		// and a cost of 250 leaves 50.
		if (MetaGame.instance.Golds >= GeneralSettings.Instance.Maps.MapList[currentClickedMapIndex].GoldRequirement)
		{
			MetaGame.instance.Golds -= GeneralSettings.Instance.Maps.MapList[currentClickedMapIndex].GoldRequirement;
			GeneralSettings.Instance.Maps.SetMapUnlocked(currentClickedMapIndex, true);
			ShowLevelIcon();
		}
	}
	private void OnEnable()
	{
		// Subscribed on enable and removed in OnDisable, so level changes are only tracked while
		// the picker is active. The map clicks are hooked by Start the first time, and here again
		// after a disable.
		MetaGame.instance.Delegate_LevelGain += new MetaGame.LevelGainDelegate(instance_Delegate_LevelGain);
		if (maps != null)
		{
			foreach (tk2dUIItem item in maps)
			{
				item.OnClickUIItem += Map_OnClickUIItem;
			}
		}
	}
	private void instance_Delegate_LevelGain(int newLevel)
	{
		currentLevel = newLevel;
	}
	private void ShowLevelIcon()
	{
		for (int i = 0; i < maps.Length; i++)
		{
			if (Debug || GeneralSettings.Instance.Maps.IsMapUnlocked(i))
			{
				// The text's parent is the GoldIcon object, so the icon and the price are hidden
				// or shown together.
				lockText[i].transform.parent.gameObject.SetActive(false);
				images[i].color = Color.white;
			}
			else
			{
				lockText[i].transform.parent.gameObject.SetActive(true);
				lockText[i].text = GeneralSettings.Instance.Maps.MapList[i].GoldRequirement.ToString();
				images[i].color = DisabledColor;
			}
		}


	}
	public void ShowDoorMaps(bool bShow)
	{
		foreach (tk2dUIItem item in maps)
		{
			item.gameObject.SetActive(bShow);
		}
	}
	private void ShowRaceConfirmationWindow()
	{
		// The confirmation text depends on InfiniteFuel, and the flip for Arabic runs last so
		// FlipLines receives the final text.
		GarageManager.instance.ShowRaceConfirmation(true);
		if (MetaGame.instance.InfiniteFuel)
		{
			FuelIcon.gameObject.SetActive(false);
			GarageManager.instance.RaceConfirmationWindow.MessegeText.text = GarageManager.instance.GetWordByID(UseInfiniteFuelDialogIndex); ;
		}
		else
		{
			FuelIcon.gameObject.SetActive(true);
			GarageManager.instance.RaceConfirmationWindow.MessegeText.text = GarageManager.instance.GetWordByID(UseFuelDialogIndex);
		}

		if (MetaGame.instance.LanguageSelected == (int)eLanguages.Arabic)
		{
			GameTools.FlipLines(GarageManager.instance.RaceConfirmationWindow.MessegeText, GarageManager.instance.RaceConfirmationWindow.MessegeText.text);
		}

	}
	private void OnDisable()
	{
		// OnEnable hooks the map clicks again after a re-enable.
		foreach (tk2dUIItem item in maps)
		{
			item.OnClickUIItem -= Map_OnClickUIItem;
		}
		MetaGame.instance.Delegate_LevelGain -= instance_Delegate_LevelGain;
	}
}
