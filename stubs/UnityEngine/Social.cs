// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms.ILocalUser: a local user who always signs in;
// reports and UI calls succeed and are logged.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Unity's ILocalUser also extends IUserProfile and has friends, underage and LoadFriends; this
	/// stub keeps only authenticated and Authenticate.
	/// </summary>
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Debug.Log("Social: local user signed in");
				if (callback != null) callback(true);
			}
		}

		static readonly LocalUser user = new LocalUser();

		public static ILocalUser localUser { get { return user; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Social: score " + score + " reported to " + board);
			if (callback != null) callback(true);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social: achievement " + achievementID + " progress " + progress);
			if (callback != null) callback(true);
		}

		public static void ShowAchievementsUI() { Debug.Log("Social: achievements UI"); }
		public static void ShowLeaderboardUI() { Debug.Log("Social: leaderboard UI"); }
	}
}
