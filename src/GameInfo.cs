/*
 * Holds build-wide flags and app identifiers in an asset loaded lazily from Resources, and gates
 * keyboard input behind its UseKeyboard flag. The static helpers fall back to false when the asset
 * cannot be found, so callers need no null checks.
 */
using UnityEngine;

public class GameInfo : ScriptableObject 
{
    private static GameInfo instance = null;

    public string BuildName = string.Empty;
    public bool UseDebug = true;
    public bool ShowAds = false;
	public bool UseKeyboard = false;
	public bool ShowFPS = false;
    public bool ShowBuildVersion = false;

    public string IOS_APP_ID;
    public string ANDROID_APP_ID;

    public tk2dFontData ArabicFont;
    public tk2dFontData EnglishFont;

    public static bool USE_DEBUG
    {
        get
        {
            // Unity's object bool test is false for a missing or destroyed asset.
            if (Instance)
                return Instance.UseDebug;
            
            return false;
        }
    }

    public static GameInfo Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<GameInfo>("CustomAssets/GameInfoData");
            }
            return instance;
        }
    }

    void OnValidate()
    {
        // Keeps GA.SettingsGA.Build in step with BuildName whenever the asset is edited.
        GA.SettingsGA.Build = BuildName;
    }

	public static bool GetKey(KeyCode key)
	{
		// With UseKeyboard off, all three key queries report false, whatever keys are held.
		if (Instance && Instance.UseKeyboard)
		{
			return Input.GetKey(key);
		}
		return false;
	}
	public static bool GetKeyDown(KeyCode key)
	{
		if (Instance && Instance.UseKeyboard)
		{
			return Input.GetKeyDown(key);
		}
		return false;
	}
	public static bool GetKeyUp(KeyCode key)
	{
		if (Instance && Instance.UseKeyboard)
		{
			return Input.GetKeyUp(key);
		}
		return false;
	}
}
