/*
 * One row of the Facebook leaderboard. It exposes its rank, name and score text meshes to
 * LeaderboardMenuLayout.SetupLeaderboardItem, which fills them and sets IndexInArray to the row's
 * position. Update uses that index to look up the user id in FacebookSDKSingleton.Scores. It polls
 * the profile-picture cache until the picture arrives. UpdateLayoutToMatchLanguage mirrors the row
 * for Arabic.
 */
using UnityEngine;
public class LeaderboardItem : MonoBehaviour {

    [SerializeField]
    private tk2dTextMesh rank;
    public tk2dTextMesh Rank
    {
        get { return rank; }
    }

    [SerializeField]
    private tk2dTextMesh playerName;
    public tk2dTextMesh PlayerName
    {
        get { return playerName; }
    }

    [SerializeField]
    private tk2dTextMesh score;
    public tk2dTextMesh Score
    {
        get { return score; }
    }

    [SerializeField]
    private GameObject profilePicObject;

    /// <summary>
    /// Set once a picture is applied, so polling stops after the first success.
    /// </summary>
    private bool isPictureUpdated = false;

    public Material ProfileMaterial
    {
        // Null when no picture object is assigned; otherwise the renderer's material.
        get { return profilePicObject != null ? profilePicObject.renderer.material : null; }
    }

    [HideInInspector]
    public int IndexInArray = -1;

	// Update is called once per frame
	void Update () {
        // Polling runs every frame, since the picture may reach the cache after the row is built.
        // The index must still be valid in Scores when it runs.
        if (IndexInArray != -1 && !isPictureUpdated)
        {
            Texture2D picture = FacebookSDKSingleton.Instance.GetCachedProfilePicture(FacebookSDKSingleton.Instance.Scores[IndexInArray].user.id);//Try to get the profie picture from the cached list
            if (picture != null)
            {
                //set the profile picture
                ProfileMaterial.SetTexture("_MainTex", picture);
                isPictureUpdated = true;
            }
        }
	}

    /// <summary>
    /// Each x is rebuilt as its absolute value times a sign, so repeated calls land in the same
    /// place wherever the row starts. In Arabic, rank, picture and name go to negative x and score
    /// to positive x, right-anchored; other languages reverse this with left anchors. For example,
    /// rank at x 1.2 becomes -1.2 in Arabic and returns to 1.2 otherwise. Both branches give the
    /// name the English font.
    /// </summary>
    public void UpdateLayoutToMatchLanguage()
    {
        if (MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic)
        {
            rank.anchor = TextAnchor.MiddleRight;
            score.anchor = TextAnchor.MiddleRight;
            playerName.anchor = TextAnchor.MiddleRight;
            rank.transform.localPosition = new Vector3(Mathf.Abs(rank.transform.localPosition.x) * -1, rank.transform.localPosition.y, rank.transform.localPosition.z);
            score.transform.localPosition = new Vector3(Mathf.Abs(score.transform.localPosition.x) * 1, score.transform.localPosition.y, score.transform.localPosition.z);
            profilePicObject.transform.localPosition = new Vector3(Mathf.Abs(profilePicObject.transform.localPosition.x) * -1, profilePicObject.transform.localPosition.y, profilePicObject.transform.localPosition.z);
            playerName.transform.localPosition = new Vector3(Mathf.Abs(playerName.transform.localPosition.x) * -1, playerName.transform.localPosition.y, playerName.transform.localPosition.z);
            playerName.font = GameInfo.Instance.EnglishFont;
        }
        else
        {
            rank.anchor = TextAnchor.MiddleLeft;
            score.anchor = TextAnchor.MiddleLeft;
            playerName.anchor = TextAnchor.MiddleLeft;
            rank.transform.localPosition = new Vector3(Mathf.Abs(rank.transform.localPosition.x) * 1, rank.transform.localPosition.y, rank.transform.localPosition.z);
            score.transform.localPosition = new Vector3(Mathf.Abs(score.transform.localPosition.x) * -1, score.transform.localPosition.y, score.transform.localPosition.z);
            profilePicObject.transform.localPosition = new Vector3(Mathf.Abs(profilePicObject.transform.localPosition.x) * 1, profilePicObject.transform.localPosition.y, profilePicObject.transform.localPosition.z);
            playerName.transform.localPosition = new Vector3(Mathf.Abs(playerName.transform.localPosition.x) * 1, playerName.transform.localPosition.y, playerName.transform.localPosition.z);
            playerName.font = GameInfo.Instance.EnglishFont;
        }
    }
}
