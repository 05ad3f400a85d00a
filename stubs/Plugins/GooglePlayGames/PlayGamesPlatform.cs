// Stand-in for the Google Play Games plug-in's PlayGamesPlatform: Activate only logs; the game's sign-in
// and leaderboards go through UnityEngine.Social.
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;

		public static PlayGamesPlatform Activate()
		{
			if (instance == null)
				instance = new PlayGamesPlatform();
			Debug.Log("PlayGames: activated (offline, Social stays the default platform)");
			return instance;
		}
	}
}
