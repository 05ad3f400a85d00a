/*
 * Fills one achievement row for a chosen tier with an icon, a localized title and description, a
 * progress readout and a silver or gold reward. Progress comes from AchievementManager and words
 * come from GarageManager. SetupAchievement can be called again on the same row; each call
 * rewrites every element it touches. When the selected language differs from the one the row was
 * last laid out for, it also mirrors the row through InvertAlignment, and running that mirror
 * twice restores the original layout.
 */
using UnityEngine;

public class AchievementItem : MonoBehaviour {

    public tk2dBaseSprite Icon;
    public tk2dTextMesh Title;
    public tk2dTextMesh Description;
    public tk2dTextMesh Progress; // the text progress replaces the progress bar
	public tk2dTextMesh RewardText;
    public tk2dTextMesh RewardTitle;
    public tk2dBaseSprite RewardIcon;

    public Color SilverColor = Color.white;
    public Color GoldColor = Color.yellow;
    public int SilverSpriteID;
    public int GoldSpriteID;

    /// <summary>
    /// Language value the current layout matches; it starts at 0, so the first setup mirrors the
    /// row only when the selected language value is not 0.
    /// </summary>
    int selectedLanguage;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetupAchievement(AchievementInfo.AchievementData data, int tierIndex)
    {
        // tierIndex indexes the tier list rather than identifying the achievement;
        // data.AchievementId is used for progress.
        AchievementInfo.AchievementTier tier = data.GetElements()[tierIndex];
        // Progress is read per achievement, not per tier, so every tier of one achievement is
        // compared against the same value.
        float achievementValue = AchievementManager.Instance.GetAchievementProgress(data.AchievementId);
        if (Icon)
        {
            // An empty icon name falls back to the "collector" sprite.
            Icon.SetSprite((data.IconName == string.Empty)?
                "collector" : data.IconName);
        }
        if (Title)
        {
            // Mathf.Max turns a title index of 0 or below into 1, so such a tier looks up word 1.
            Title.text = GarageManager.instance.GetWordByID(Mathf.Max(tier.TitleIndex, 1));
        }
        if (Description)
        {
            // The looked-up word is used as a format string whose {0} receives the tier target
            // truncated to int; a target of 50.7 fills in 50.
            Description.text = string.Format(GarageManager.instance.GetWordByID(Mathf.Max(data.GetDescriptionIndex(), 1)), (int)tier.Value);

            if(MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic)
            {
                GameTools.FlipLines(Description, Description.text);
            }
        }
        if (Progress)
        {
            // A target of 0 shows no progress text at all.
            if(tier.Value == 0)
            {
                Progress.text = string.Empty;
            }
            else if ( achievementValue < tier.Value )
            {
                // Below the target the text is the current value and the target joined by "/"
                // through GameTools.FlipIfArabic; progress 7.9 against a target of 10 gives 7 and
                // 10.
                Progress.font = GameInfo.Instance.EnglishFont;
                Progress.color = Color.white;
                Progress.text = GameTools.FlipIfArabic(((int)achievementValue).ToString(), "/", tier.Value.ToString());
            }
            else
            {
                // At or above the target the tier counts as done and shows a green "100%".
                Progress.text = "100%";
                Progress.color = Color.green;
            }
        }
        // A tier with neither silver nor gold hides both the amount and the reward icon.
        if(tier.Silvers == 0 && tier.Golds == 0)
        {
            RewardText.text = string.Empty + 0;
            RewardText.gameObject.SetActive(false);
            RewardIcon.gameObject.SetActive(false);
        }
        else
        {
            if (RewardText)
            {
                RewardText.gameObject.SetActive(true);
                // IsSilverReward picks the currency; only that currency's count is shown and the
                // other is ignored.
                if (tier.IsSilverReward())
                {
                    RewardText.text = tier.Silvers.ToString();
                }
                else
                {
                    RewardText.text = tier.Golds.ToString();
                }
            }
            if (RewardIcon)
            {
                RewardIcon.gameObject.SetActive(true);
                if (tier.IsSilverReward())
                {
                    // Sprite and text colour are chosen together so the amount matches its
                    // currency: SilverSpriteID with SilverColor, GoldSpriteID with GoldColor.
                    RewardIcon.SetSprite(SilverSpriteID);
                    if (RewardText)
                    {
                        RewardText.color = SilverColor;
                    }
                }
                else
                {
                    RewardIcon.SetSprite(GoldSpriteID);
                    if (RewardText)
                    {
                        RewardText.color = GoldColor;
                    }
                }
            }
        }

        // Mirroring happens only on a change of language, so repeated setups in the same language
        // do not flip the row back.
        if(MetaGame.instance.LanguageSelected != selectedLanguage)
        {
            selectedLanguage = MetaGame.instance.LanguageSelected;
            InvertAlignment();
        }
    }


    /// <summary>
    /// Mirrors the row by negating each element's local x. The text elements also get their anchor
    /// flipped through GameTools.FlipTextAnchor. Icon and RewardIcon are only moved.
    /// </summary>
    void InvertAlignment()
    {
        if(Icon)
        {
            Icon.transform.localPosition = 
                new Vector3(-Icon.transform.localPosition.x, Icon.transform.localPosition.y, Icon.transform.localPosition.z);
        }
        if(Title)
        {
            GameTools.FlipTextAnchor(ref Title);
            Title.transform.localPosition =
                new Vector3(-Title.transform.localPosition.x, Title.transform.localPosition.y, Title.transform.localPosition.z);
        }
        if(Description)
        {
            GameTools.FlipTextAnchor(ref Description);
            Description.transform.localPosition =
                new Vector3(-Description.transform.localPosition.x, Description.transform.localPosition.y, Description.transform.localPosition.z);
        }
        if(Progress)
        {
            GameTools.FlipTextAnchor(ref Progress);
            Progress.transform.localPosition =
                new Vector3(-Progress.transform.localPosition.x, Progress.transform.localPosition.y, Progress.transform.localPosition.z);
        }
        if(RewardText)
        {
            GameTools.FlipTextAnchor(ref RewardText);
            RewardText.transform.localPosition =
                new Vector3(-RewardText.transform.localPosition.x, RewardText.transform.localPosition.y, RewardText.transform.localPosition.z);
        }
        if(RewardIcon)
        {
            RewardIcon.transform.localPosition =
                new Vector3(-RewardIcon.transform.localPosition.x, RewardIcon.transform.localPosition.y, RewardIcon.transform.localPosition.z);
		}
        if (RewardTitle) 
        {
            GameTools.FlipTextAnchor(ref RewardTitle);
            RewardTitle.transform.localPosition =
                new Vector3(-RewardTitle.transform.localPosition.x, RewardTitle.transform.localPosition.y, RewardTitle.transform.localPosition.z);
        }
    }
}
