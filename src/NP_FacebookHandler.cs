using UnityEngine;
using Facebook;

/// <summary>
/// Posts the player's XP as the Facebook score after a successful login and on entering scene 2.
/// </summary>
public class NP_FacebookHandler : MonoBehaviour
{
    FacebookSDKSingleton fb
    {
        get { return FacebookSDKSingleton.Instance; }
    }

	// Use this for initialization
	void Start () {
        // Start calls the level handler itself because the first scene's load happens before this
        // object can react to it.
        fb.LoginDelegate += fb_login;

        OnLevelWasLoaded(Application.loadedLevel);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnDestroy()
    {
        fb.LoginDelegate -= fb_login;
    }
    
    /// <summary>
    /// Only a result with no error posts the score.
    /// </summary>
    void fb_login(FBResult result)
    {
        //post my score after successfull logging
        if (result.Error == null)
        {
            fb.PostScore(MetaGame.instance.XP);
        }
    }
    
    void OnLevelWasLoaded(int level)
    {
        //after scene 2 was loaded lets post my score to Facebook
        if (level == 2)
        {
            fb.PostScore(MetaGame.instance.XP);
        }
    }
}
