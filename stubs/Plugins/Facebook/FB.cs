// Stand-in for the Facebook SDK for Unity 6 (FB, FBResult, Facebook.HttpMethod and delegates): a local user
// signs in; Graph calls are answered offline from the scores the game itself posted in this run.
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST }
	public delegate void FacebookDelegate(FBResult result);
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void InitDelegate();
}

public class FBResult
{
	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
	// No pictures are downloaded offline.
	public Texture2D Texture { get { return null; } }
}

public static class FB
{
	const string LocalUserName = "Local User";
	// Scores posted by the game in this run, by user id.
	static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	/// <summary>
	/// A fixed id in this stub; the real SDK returns the app id set in the project's Facebook
	/// settings.
	/// </summary>
	public static string AppId { get { return "0"; } }
	public static string UserId { get { return IsLoggedIn ? "local-user" : ""; } }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		IsInitialized = true;
		Debug.Log("Facebook: initialized (offline)");
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		// Logs in at once, with no dialog, and ignores scope, so it never fails or gets cancelled,
		// unlike the real SDK.
		IsLoggedIn = true;
		Debug.Log("Facebook: logged in as " + UserId);
		if (callback != null)
			callback(new FBResult(Json.Serialize(new Dictionary<string, object> { { "is_logged_in", true }, { "user_id", UserId } })));
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		Debug.Log("Facebook: logged out");
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		FBResult result = Answer(query, method, formData);
		Debug.Log("Facebook: " + method + " " + query + " -> " + (result.Error ?? result.Text));
		if (callback != null)
			callback(result);
	}

	static FBResult Answer(string query, HttpMethod method, Dictionary<string, string> formData)
	{
		if (!IsLoggedIn)
			return new FBResult("", "not logged in");
		string path = (query ?? "").Split('?')[0].Trim('/');
		string[] parts = path.Split('/');
		string id = parts[0] == "me" ? UserId : parts[0];
		string edge = parts.Length > 1 ? parts[1] : "";
		List<object> data = new List<object>();
		if (edge == "scores" && method == HttpMethod.POST)
		{
			string text;
			long score;
			if (formData == null || !formData.TryGetValue("score", out text) || !long.TryParse(text, out score))
				return new FBResult("", "missing score");
			scores[id] = score;
			return new FBResult("true");
		}
		if (edge == "scores" && method == HttpMethod.GET)
		{
			List<KeyValuePair<string, long>> sorted = new List<KeyValuePair<string, long>>(scores);
			sorted.Sort((a, b) => b.Value.CompareTo(a.Value));
			foreach (KeyValuePair<string, long> entry in sorted)
			{
				Dictionary<string, object> user = new Dictionary<string, object> { { "id", entry.Key }, { "name", entry.Key == UserId ? LocalUserName : entry.Key } };
				data.Add(new Dictionary<string, object> { { "score", entry.Value }, { "user", user } });
			}
		}
		else
			return new FBResult("", "not available offline");
		return new FBResult(Json.Serialize(new Dictionary<string, object> { { "data", data } }));
	}
}
