// Stand-in for the community EncryptedPlayerPrefs script: the PlayerPrefs shape with defaults, storing the
// typed values through UnityEngine.PlayerPrefs without encryption.
using UnityEngine;

public static class EncryptedPlayerPrefs
{
	public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
	public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
	public static float GetFloat(string key, float defaultValue = 0) => PlayerPrefs.GetFloat(key, defaultValue);
	public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);
	public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
	public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
	public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
}
