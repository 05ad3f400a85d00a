using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Facebook.MiniJSON;
using UnityEngine;

/// <summary>
/// Singleton class dedicated to control and use Facebook SDK
/// </summary>
public class FacebookSDKSingleton : MonoBehaviour
{
    /// <summary>
    /// Created lazily by Instance and kept across scene loads.
    /// </summary>
    private static FacebookSDKSingleton instance;

    /// <summary>A struct containing relevant info about a facebook user.</summary>
    public struct FacebookUser
    {
        /// <summary>The users name.</summary>
        public string name;
        /// <summary>The user's facebook id.</summary>
        public string id;

        /// <summary>The user's profile picture (if cached).</summary>
        public Texture2D profilePicture;

        /// <summary>Creates a FacebookUser from a dictionary.</summary>
        /// <param name="dictionary">The dictionary containing the user's information.</param>
        public FacebookUser(Dictionary<string, object> dictionary)
        {
            // Missing keys leave the value null, which becomes "N/A" below; a non-string value
            // becomes null.
            object valueName;
            dictionary.TryGetValue("name", out valueName);

            object valueId;
            dictionary.TryGetValue("id", out valueId);

            this.name = valueName != null ? valueName as string : "N/A";
            this.id = valueId != null ? valueId as string : "N/A";

            profilePicture = null;
        }

        /// <summary>Represents the current user in a string format.</summary>
        /// <returns>String containing the user's name and id.</returns>
        public override string ToString() { return this.name + "    " + this.id; }
    }

    /// <summary>A struct containing relevant info about a facebook user's score.</summary>
    public struct FacebookScore
    {
        /// <summary>The user owning the score.</summary>
        public FacebookUser user;

        /// <summary>The user's score.</summary>
        public int score;

        /// <summary>Initializes a new instance of the <see cref="FacebookScore" /> class.</summary>
        /// <param name="user">The user owning the score.</param>
        /// <param name="score">The user's score.</param>
        public FacebookScore(FacebookUser user, int score)
        {
            // The user is a struct, so the score holds its own copy.
            this.user = user;
            this.score = score;
        }

        /// <summary>Represents the current score in a string format.</summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString() { return "User : " + this.user + "\nScore : " + this.score; }
    }

    /// <summary>Delegate triggered when we get the scores.</summary>
    /// <param name="scores">Scores received.</param>
    /// <param name="error">Error thrown if that happens.</param>
    public delegate void FacebookScoresDelegate(List<FacebookScore> scores, string error);

    /// <summary>Delegate triggered when we get the granted permissions.</summary>
    /// <param name="permissions">Permissions received.</param>
    /// <param name="error">Error thrown if that happens.</param>
    public delegate void FacebookGetPermissionsDelegate(string[] permissions, string error);

    /// <summary>Delegate triggered when we check the current user's liked page.</summary>
    /// <param name="liked">Whether the user has liked the page.</param>
    /// <param name="error">Error thrown if that happens.</param>
    public delegate void FacebookPageLikedDelegate(bool liked, string error);

    /// <summary>Delegate triggered when the user logs out.</summary>
    public delegate void FacebookLogoutDelegate();

    /// <summary>Delegate triggered when we post a score.</summary>
    /// <param name="succeeded">Whether we succeeded to post the score.</param>
    /// <param name="score">The score posted.</param>
    /// <param name="error">Error thrown if relevant.</param>
    public delegate void FacebookPostScoreDelegate(bool succeeded, int score, string error);

    /// <summary>
    /// Static, so it survives across instances; a non-null value stops Instance from creating
    /// another object.
    /// </summary>
    private static FacebookSDKData facebookData;

    /// <summary>Delegate triggered when the user logs in.</summary>
    public Facebook.FacebookDelegate LoginDelegate;

    /// <summary>Delegate triggered when the user logs out.</summary>
    public FacebookLogoutDelegate LogoutDelegate;

    /// <summary>Delegate triggered when we post a score.</summary>
    public FacebookPostScoreDelegate PostScoreDelegate;

    /// <summary>Delegate triggered when facebook hides Unity.</summary>
    public Facebook.HideUnityDelegate HideDelegate;

    /// <summary>Delegate which gets triggered when Facebook SDK complete initialization.</summary>
    public Facebook.InitDelegate InitializationDelegate;

    /// <summary>Gets the instance of this Class (Singleton)</summary>
    public static FacebookSDKSingleton Instance
    {
        get
        {
            // If the data is already loaded but the instance is null, for example after the object
            // was destroyed, this returns null.
            if (instance == null)
            {
                if (facebookData == null)
                {
                    instance = new GameObject("FacebookSDKSingleton").AddComponent<FacebookSDKSingleton>();
                    DontDestroyOnLoad(instance.gameObject);
                    instance.Init();
                }
            }
           
            return instance;
        }
    }

    /// <summary>Gets whether the SDK is initialized.</summary>
    public bool isInitialized { get { return FB.IsInitialized; } }

    /// <summary>Gets whether the player is logged in.</summary>
    public bool isLoggedIn { get { return FB.IsLoggedIn; } }

    /// <summary>Gets the scores.</summary>
    public List<FacebookScore> Scores { get; private set; }

    /// <summary>Initializes this instance.</summary>
    private void Init()
    {
        //The data asset's name should either be "FacebookSDKData.asset" or the user should give its file name
        facebookData = Resources.Load<FacebookSDKData>("CustomAssets/FacebookSettings");
        // With no asset found, a default settings object is used so later field reads do not fail.
        if (facebookData == null)
        {
            print("facebookData is null");
            facebookData = ScriptableObject.CreateInstance<FacebookSDKData>();
        }

        //Add Event Listeners
        LoginDelegate += OnLogin;
        LogoutDelegate += OnLogout;
        HideDelegate += OnHideUnity;
        PostScoreDelegate += OnPostScore;
        InitializationDelegate += onInitComplete;

        Scores = new List<FacebookScore>();

        // The delegates must be combined before FB.Init, since the init callback may run
        // LoginDelegate.
        FB.Init(this.InitializationDelegate, this.HideDelegate);

        //We check if there is a handler for Facebook because its lifecycle must be managed first
        if (facebookData != null && facebookData.facebookHandlerType != null)
        {
            // Added after FB.Init, so the handler component starts only once the SDK has been
            // asked to init.
            gameObject.AddComponent(facebookData.facebookHandlerType.SystemType);
        }
    }

    /// <summary>Called after the GameObject containing this class is instantiated and whilst disabled.</summary>
    private void Start()
    {
    }

    /// <summary>Called every frame as long as the GameObject associated with this compononet is enabled</summary>
    private void Update()
    {
    }

    /// <summary>Performs application quit-time deinitialization.</summary>
    private void OnApplicationQuit()
    {
    }

    #region Callback Functions

    /// <summary>Called by Delegate when Facebook SDK completes Initialization.</summary>
    private void onInitComplete()
    {
        if (facebookData.DebugMessages)
        {
            print("Facebook Initialization Completed!");
        }

        // An already logged-in session fires the login handlers with an empty result, as if the
        // user had just logged in.
        if (FB.IsLoggedIn)
        {
            FBResult result = new FBResult(string.Empty);
            this.LoginDelegate(result);
        }
    }

    /// <summary>
    /// Called when [hide unity] with a boolean for whether facebook is hiding Unity.
    /// </summary>
    /// <param name="isUnityShown">if set to <c>true</c> Unity is shown.</param>
    private void OnHideUnity(bool isUnityShown)
    {
        if (facebookData.DebugMessages)
        {
            if (isUnityShown)
            {
                print("On facebook show unity");
            }
            else
            {
                print("On facebook hide unity");
            }
        }
    }

    /// <summary>
    /// Called when [login].
    /// </summary>
    /// <param name="result">The result.</param>
    private void OnLogin(FBResult result)
    {
        if (result.Error == null)
        {
            PlayerPrefs.SetInt("FacebookLoggedIn", 1);
        }
        if (facebookData.DebugMessages)
        {
            if (result.Error != null)
            {
                print(result.Error);
            }
            else
            {
                print("Facebook Login Successful!");
                print("User Id   =  " + FB.UserId);
            }
        }
    }

    /// <summary>Called when [logout].</summary>
    private void OnLogout()
    {
        PlayerPrefs.SetInt("FacebookLoggedIn", 0);
        if (facebookData.DebugMessages)
        {
            print("Facebook Logout Successful!");
        }
    }

    /// <summary>Called when post score.</summary>
    /// <param name="succeeded">if set to <c>true</c> succeeded otherwise failed.</param>
    /// <param name="score">The post score.</param>
    /// <param name="error">The error.</param>
    private void OnPostScore(bool succeeded, int score, string error)
    {
    }

    /// <summary>Called when [receive score response].</summary>
    /// <param name="scores">The scores.</param>
    /// <param name="error">The error.</param>
    private void OnReceiveScoreResponse(List<FacebookScore> scores, string error)
    {
        if (facebookData.DebugMessages)
        {
            if (error != null)
            {
                print(error);
            }
            else
            {
                print("Receiving Scores:");
                foreach (var score in scores)
                {
                    print(score);
                }
            }
        }
    }

    /// <summary>Called when [post score response].</summary>
    /// <param name="succeeded">if set to <c>true</c> the post succeeded.</param>
    /// <param name="score">The score.</param>
    /// <param name="error">The error.</param>
    private void OnPostScoreResponse(bool succeeded, int score, string error = null)
    {
        // PostScoreDelegate always has OnPostScore attached after Init, so this is non-null once
        // initialised.
        if (PostScoreDelegate != null)
            PostScoreDelegate(succeeded, score, error);

        if (succeeded)
        {
            if (facebookData.DebugMessages)
            {
                print("Posting Score Succeeded ! New score: " + score);
            }
        }
        else
        {
            if (facebookData.DebugMessages)
            {
                print("Posting Score Failed ! Error:\n" + error);
            }
        }
    }

    /// <summary>Called when [check page like response].</summary>
    /// <param name="liked">if set to <c>true</c> the page has been liked.</param>
    /// <param name="error">The error.</param>
    private void OnCheckPageLikeResponse(bool liked, string error)
    {
        if (facebookData.DebugMessages)
        {
            if (error == null)
            {
                print(liked ? "Facebook Page is Liked" : "Facebook Page is not Liked");
            }
            else
            {
                print("Check Page Like returned with error : " + error);
            }
        }
    }

    /// <summary>Called when [get granted permissions response].</summary>
    /// <param name="permissions">The granted permissions.</param>
    /// <param name="error">The error.</param>
    private void OnGetGrantedPermissionsResponse(string[] permissions, string error)
    {
        if (facebookData.DebugMessages)
        {
            if (error == null)
            {
                string message = "Granted Permissions : {";
                foreach (var permission in permissions)
                {
                    message += permission + ",";
                }

                // Removes the trailing comma, e.g. "{a,b," becomes "{a,b}"; with no permissions it
                // removes the "{" instead.
                message = message.Substring(0, message.Length - 1) + "}";
                print(message);
            }
            else
            {
                print("Get Granted Permission returned with error : " + error);
            }
        }
    }

    #endregion

    #region Public Methods

    /// <summary>Tries to log the user in.</summary>
    public void Login()
    {
        // Does nothing if already logged in; login handlers do not fire again.
        if (!FB.IsLoggedIn)
            FB.Login(facebookData.GetPermissionsInLine(), LoginDelegate);
    }

    /// <summary>Logs the user out.</summary>
    public void Logout()
    {
        if (FB.IsLoggedIn)
        {
            FB.Logout();
            // FB.Logout may finish later, so the coroutine waits before firing LogoutDelegate.
            StartCoroutine(LoggingOutCoroutine());
        }
    }

    /// <summary>Gets the granted permissions.</summary>
    /// <param name="callback">The callback to fire when done.</param>
    public void GetGrantedPermissions(FacebookGetPermissionsDelegate callback)
    {
        // When logged out the callback is never called, so callers must not wait on it.
        if (!FB.IsLoggedIn)
            return;

        FB.API("/me/permissions", Facebook.HttpMethod.GET, response =>
        {
            if (response.Error != null)
            {
                // On error the callback gets a one-item array holding an empty string, not an
                // empty array.
                callback(new[]{System.String.Empty}, response.Error);
            }
            else
            {
                var dictionary = Json.Deserialize(response.Text) as Dictionary<string, object>;
                var permissionArray = dictionary["data"] as List<object>;

                var listPermission = new List<string>(permissionArray.Count);
                for (int i = 0; i < permissionArray.Count; ++i)
                {
                    var permissionDictionary = permissionArray[i] as Dictionary<string, object>;

                    // Only entries whose status is "granted" are kept; declined ones are left out.
                    if (permissionDictionary != null && (permissionDictionary["status"] as string) == "granted")
                        listPermission.Add(permissionDictionary["permission"] as string);
                }

                callback(listPermission.ToArray(), null);
            }
            return;
        });
    }

    /// <summary>Checks if the user has liked the page.</summary>
    /// <param name="pageId">The page's id to check for.</param>
    /// <param name="callback">The callback to fire when done.</param>
    public void CheckFacebookPageLike(string pageId, FacebookPageLikedDelegate callback)
    {
        if (!FB.IsLoggedIn)
            return;

        FB.API("/me/likes/" + pageId, Facebook.HttpMethod.GET, response =>
        {
            if (response.Error != null)
            {
                OnCheckPageLikeResponse(false, response.Error);
                callback(false, response.Error);
            }
            else
            {
                var dictionary = Json.Deserialize(response.Text) as Dictionary<string, object>;
                var dataArray = dictionary["data"] as List<object>;

                // Any entry in data counts as liked; an empty list means not liked.
                if (dataArray.Count != 0)
                {
                    OnCheckPageLikeResponse(true, null);
                    callback(true, null);
                }
                else
                {
                    OnCheckPageLikeResponse(false, null);
                    callback(false, null);
                }
            }
            return;
        });
    }

    /// <summary>Either open the page using the app or the web browser.</summary>
    /// <param name="pageId">The page's id to open.</param>
    public void OpenFacebookPage(string pageId)
    {
        DateTime timeState = DateTime.Now;
        Application.OpenURL("fb://page/" + pageId);

        // Compares wall time around the first OpenURL; if it returned within a second the web
        // address is opened as well.
        if ((DateTime.Now - timeState).TotalSeconds <= 1)
        {
            // 1 second is a desent time for our application to spend
            // if our app freezed for more than a second, we should return that it's not supported.
            Application.OpenURL("fb.com/" + pageId);
        }
    }

    /// <summary>Gets the scores.</summary>
    /// <param name="limit">The number of scores to get.</param>
    /// <param name="callback">The callback to fire when done.</param>
    public void GetScores(int limit = 10, FacebookScoresDelegate callback = null)
    {
        if (!FB.IsLoggedIn)
            return;

        // When not logged in, neither the callback nor the score list update runs.
        FB.API("/" + FB.AppId + "/scores?fields.limit(" + limit + ")", Facebook.HttpMethod.GET, response =>
        {
            if (response.Error != null)
            {
                List<FacebookScore> scores = new List<FacebookScore>(0);
                OnReceiveScoreResponse(scores, response.Error);
                if(callback != null)
                    callback(scores, response.Error);
            }
            else
            {
                var dictionary = Json.Deserialize(response.Text) as Dictionary<string, object>;
                var dataArray = dictionary["data"] as List<object>;

                List<FacebookScore> listScores = new List<FacebookScore>(dataArray.Count);
                foreach (var score in dataArray)
                {
                    var dictionaryScore = score as Dictionary<string, object>;
                    // Each score entry must have "user" and "score" keys; a missing key throws.
                    FacebookUser playerProfile = new FacebookUser(dictionaryScore["user"] as Dictionary<string, object>);

                    object valueScore = dictionaryScore["score"];
                    int scoreToPost = 0;
                    if (valueScore != null)
                        scoreToPost = valueScore != null ? int.Parse(valueScore.ToString()) : 0;

                    FacebookScore currentScore = new FacebookScore(playerProfile, scoreToPost);
                    listScores.Add(currentScore);
                }

                // Scores is replaced and callbacks fire before pictures arrive; pictures fill in
                // the list later.
                Scores = listScores;
                OnReceiveScoreResponse(listScores, null);
                if (callback != null)
                    callback(listScores, null);
                for (int i = 0; i < listScores.Count; ++i)
                {
                    var score = listScores[i];
                    // Copied per iteration so each lambda keeps its own index.
                    int scoreIndex = i;
                    FB.API("/" + score.user.id + "/picture?type=square", Facebook.HttpMethod.GET,
                        pictureResponse =>
                        {
                            if (pictureResponse.Error == null)
                            {
                                // The score is a struct copy, so it must be written back to the
                                // list to keep the picture.
                                score.user.profilePicture = pictureResponse.Texture;
                                // Guards the write-back in case the list changed size before the
                                // response arrived.
                                if (scoreIndex < listScores.Count)
                                    listScores[scoreIndex] = score;
                                // Cached as PNG under persistentDataPath plus CachePath, named by
                                // user id; GetCachedProfilePicture reads the same path.
                                if (pictureResponse.Texture && facebookData.CacheProfilePictures)
                                {
                                    var bytes = pictureResponse.Texture.EncodeToPNG();
                                    Directory.CreateDirectory(Application.persistentDataPath + facebookData.CachePath);
                                    File.WriteAllBytes(Application.persistentDataPath + facebookData.CachePath + "/" + score.user.id + ".png",
                                        bytes);
                                    if (facebookData.DebugMessages)
                                    {
                                        print("Caching profile picture completed : " + score.user.id);
                                    }
                                }
                            }
                            return;
                        });
                }
            }
            return;
        });
    }

    /// <summary>Posts the score.</summary>
    /// <param name="score">The score to post.</param>
    /// <param name="callback">The callback to fire when done.</param>
    public void PostScore(int score, FacebookPostScoreDelegate callback = null)
    {
        if (!FB.IsLoggedIn)
            return;

        if (facebookData.DebugMessages)
        {
            print("Posting current score to facebook (" + score + ")");
        }

        FB.API("/me/scores", Facebook.HttpMethod.POST, response =>
        {
            if (response.Error != null)
            {
                // On failure both callbacks get score 0, not the score that was tried.
                OnPostScoreResponse(false, 0, response.Error);
                if (callback != null)
                    callback(false, 0, response.Error);
            }
            else
            {
                OnPostScoreResponse(true, score, null);
                if (callback != null)
                    callback(true, score, response.Error);
            }
            return;
        }, new Dictionary<string, string> { { "score", score.ToString() } });
    }

    /// <summary>Gets the cached profile picture.</summary>
    /// <param name="id">The user's id to get.</param>
    /// <returns>Texture from the image provided if exists, null otherwise.</returns>
    public Texture2D GetCachedProfilePicture(string id)
    {
        if (!File.Exists(Application.persistentDataPath + facebookData.CachePath + "/" + id + ".png"))
            return null;
        else
        {
            byte[] bytes = File.ReadAllBytes(Application.persistentDataPath + facebookData.CachePath + "/" + id + ".png");
            // LoadImage resizes the texture to the image, so the starting 256x256 size doesn't
            // matter.
            Texture2D texture = new Texture2D(256,256, TextureFormat.RGB565, false);
            if (bytes.Length > 0 && texture.LoadImage(bytes))
                return texture;
            else
                return null;
        }
    }
    #endregion

    #region Coroutines

    /// <summary>Coroutine waiting until the user logs out to trigger the logout delegate.</summary>
    /// <returns>An Unity enumerator.</returns>
    private IEnumerator LoggingOutCoroutine()
    {
        // Checks once per frame until the SDK reports logged out.
        while (FB.IsLoggedIn)
            yield return 1;

        // Runs every delegate attached, including OnLogout added in Init.
        LogoutDelegate();
    }
    #endregion
}
