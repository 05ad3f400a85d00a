using UnityEngine;
using System;
using System.Collections.Generic;
#if UNITY_ANDROID
using GooglePlayGames;
#endif
public class LeaderboardMenuLayout : PosterMenu
{
    public GameObject Container;
    public LeaderboardItem ItemPrefab;
    [Range(0f, 1f)]
    public float CellOffset;
    [SerializeField]
    public ScrollArea scrollArea;
    public tk2dUIItem GPGS_Leaderboard;
    private List<FacebookSDKSingleton.FacebookScore> syncedScores = new List<FacebookSDKSingleton.FacebookScore>();

    #region title
    [SerializeField]
    private tk2dTextMesh RankTitle, NameTitle, ScoreTitle, FacebookMessage;
    #endregion
    void Awake()
    {
        FacebookSDKSingleton.Instance.LoginDelegate += fb_login;
        FacebookSDKSingleton.Instance.PostScoreDelegate += OnPostScore;

    }
    void OnPostScore(bool succeeded, int score, string error)
    {
        GetScores();
    }

	void GPGS_Leaderboard_OnClick()
	{
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
			Social.localUser.Authenticate(success =>
                {
                    if (success)
                    {
                        Social.ShowLeaderboardUI();
                    }
				});
        }
	}


    protected override void Start()
    {
        base.Start();
        GarageManager.instance.LanguageChanged += new EventHandler(instance_LanguageChanged);
        GetScores();
    }
	void OnEnable()
	{
		GPGS_Leaderboard.OnClick += GPGS_Leaderboard_OnClick;
	}
    void fb_login(FBResult result)
    {
        if (result.Error == null)
        {
            GetScores();
        }
    }


    void GetScores()
    {

        //only get the 20
        if (FacebookSDKSingleton.Instance.isLoggedIn)
        {
            FacebookSDKSingleton.Instance.GetScores(20, scoresCallBack);
            RankTitle.gameObject.SetActive(true);
            NameTitle.gameObject.SetActive(true);
            ScoreTitle.gameObject.SetActive(true);
            FacebookMessage.gameObject.SetActive(false);
        }

        else if (syncedScores == null || syncedScores.Count == 0)
        {
            RankTitle.gameObject.SetActive(false);
            NameTitle.gameObject.SetActive(false);
            ScoreTitle.gameObject.SetActive(false);
            FacebookMessage.gameObject.SetActive(true);
        }
    }
    void scoresCallBack(List<FacebookSDKSingleton.FacebookScore> scores, string error)
    {
        if (error == null)
        {
            syncedScores = scores;
            SetUpStatsContainer();
        }
    }
    void SetupTitlesBasedOnLanguage() {
        if (MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic)
        {
            RankTitle.transform.localPosition = new Vector3(Mathf.Abs(RankTitle.transform.localPosition.x) * -1, RankTitle.transform.localPosition.y, RankTitle.transform.localPosition.z);
            NameTitle.transform.localPosition = new Vector3(Mathf.Abs(NameTitle.transform.localPosition.x) * -1, NameTitle.transform.localPosition.y, NameTitle.transform.localPosition.z);
            ScoreTitle.transform.localPosition = new Vector3(Mathf.Abs(ScoreTitle.transform.localPosition.x) * 1, ScoreTitle.transform.localPosition.y, ScoreTitle.transform.localPosition.z);
        }
        else
        {
            RankTitle.transform.localPosition = new Vector3(Mathf.Abs(RankTitle.transform.localPosition.x) * 1, RankTitle.transform.localPosition.y, RankTitle.transform.localPosition.z);
            NameTitle.transform.localPosition = new Vector3(Mathf.Abs(NameTitle.transform.localPosition.x) * 1, NameTitle.transform.localPosition.y, NameTitle.transform.localPosition.z);
            ScoreTitle.transform.localPosition = new Vector3(Mathf.Abs(ScoreTitle.transform.localPosition.x) * -1, ScoreTitle.transform.localPosition.y, ScoreTitle.transform.localPosition.z);
        }
    }
    void instance_LanguageChanged(object sender, EventArgs e)
    {
        SetUpStatsContainer();
    }

    void SetUpStatsContainer()
    {
        SetupTitlesBasedOnLanguage();

        ClearStatsItems();

        //setup the items

        if (syncedScores.Count > 0)
        {
            for (int i = 0; i < syncedScores.Count; i++)
            {
                SetupLeaderboardItem(i, syncedScores[i].user.name, syncedScores[i].score.ToString());
            }
        }
    }
    public override void Open()
    {
        base.Open();
        scrollArea.gameObject.SetActive(true);
        scrollArea.InvokeCalculateContentExtents(0.1f);
    }

    public override void Close()
    {
        base.Close();
        scrollArea.gameObject.SetActive(false);
    }

    private void ClearStatsItems()
    {
        Container.transform.localPosition = new Vector3(Container.transform.localPosition.x, 0, Container.transform.localPosition.z);//bring the container back to the top
        //destroy all other items inside
        for (int i = Container.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(Container.transform.GetChild(i).gameObject);
        }
    }




    private LeaderboardItem SetupLeaderboardItem(int indexInArray, string playerName, string score)
    {
        GameObject itemGameObject = (Instantiate(ItemPrefab.gameObject) as GameObject);

        LeaderboardItem leaderboardItem = itemGameObject.GetComponent<LeaderboardItem>();

        leaderboardItem.transform.parent = Container.transform;
        leaderboardItem.transform.localPosition = new Vector3(0, -indexInArray * CellOffset, 0);
        leaderboardItem.transform.localRotation = Quaternion.identity;

        leaderboardItem.PlayerName.text = playerName;
        leaderboardItem.Score.text = score;
        leaderboardItem.Rank.text = (indexInArray + 1).ToString();
        leaderboardItem.IndexInArray = indexInArray;
        leaderboardItem.UpdateLayoutToMatchLanguage();
        return leaderboardItem;
    }

	void OnDisable()
	{
		GPGS_Leaderboard.OnClick -= GPGS_Leaderboard_OnClick;
	}
    void OnDestroy()
    {
        GarageManager.instance.LanguageChanged -= new EventHandler(instance_LanguageChanged);
        if (FacebookSDKSingleton.Instance != null)
        {
            FacebookSDKSingleton.Instance.LoginDelegate -= fb_login;
            FacebookSDKSingleton.Instance.PostScoreDelegate -= OnPostScore;
        }
    }

    protected override void Update()
    {
        base.Update();
    }
	
}
