/*
 * Keeps one persistent instance that activates Google Play Games, signs the user in, and reports
 * MetaGame.instance.XP as a leaderboard score after sign-in, on an external login callback, and
 * whenever scene index 2 loads.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class GameCenterLeaderboard : MonoBehaviour {

	public static GameCenterLeaderboard instance;

	// Use this for initialization

	
	void Awake(){
		// The first instance survives scene loads; any later copy destroys its own game object.
		if(instance == null){
			instance = this;
			DontDestroyOnLoad(gameObject);
		}else{
			Destroy(gameObject);
		}
	}

	
	void Start () {
		PlayGamesPlatform.Activate();
		AuthenticateUser();
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void AuthenticateUser(){
		Social.localUser.Authenticate((bool success) =>{
			if(success){
				PostScore(MetaGame.instance.XP);
			}else{
				Debug.Log("Authentication failed");
			}
		});
	}

	public void PostScore(int score){
		// Without authentication nothing is reported and no callback fires.
		if(Social.localUser.authenticated){
			Social.ReportScore(score, "YOUR_LEADERBOARD_ID", ReportScoreCallBack);
		}
	}

	public void ShowLeaderBoard(){
		Social.ShowLeaderboardUI();
	}

	void ReportScoreCallBack(bool success){
		Debug.Log(success ? "Reported score successfully" : "Failed to report score");
	}
	
	public void OnUserConnectCallBack(bool isLoggedIn){
		if(isLoggedIn){
			PostScore(MetaGame.instance.XP);
		}
	}


	void OnLevelWasLoaded(int level){
		if(level == 2){
			PostScore(MetaGame.instance.XP);
		}
	}

}
