/*
 * Plain data holder for player values. Initialize resets coins to 100, souls to 10, sounds to 1
 * and best distance to 0, and then chooses the language.
 */
using UnityEngine;

public class User {
    public enum Languages { English, Arabic};
    private Languages languageSelected;

	private int coins;
	private int sounds;
    private int bestDistance;
    private int souls;

	public void Initialize()
	{
		coins = 100;
		souls = 10;
		sounds = 1;
        bestDistance = 0;

        // Selecting the initial language based on the Default Device Language
        languageSelected = Languages.Arabic;
        // The device language is consulted only on the first run, giving English for anything
        // other than Arabic; later runs keep the Arabic default set above, and the saved flag
        // marks the first run as done.
        if (EncryptedPlayerPrefs.GetInt("FirstTime", 0) == 0)
        {
            if (Application.systemLanguage == SystemLanguage.Arabic)
            {
                languageSelected = Languages.Arabic;
            }
            else
            {
                languageSelected = Languages.English;
            }
            EncryptedPlayerPrefs.SetInt("FirstTime", 1);
        }
    }

    public int Coins { get { return coins; } set { coins = value; } }
    public int Sounds { get { return sounds; } set { sounds = value; } }
    public int BestDistance { get { return bestDistance; } set { bestDistance = value; } }
    public int Souls { get { return souls; } set { souls = value; } }
    public Languages LanguageSelected { get { return languageSelected; } set { languageSelected = value; } }

    public void SaveOnQuit()
    {

    }
}
