/*
 * Shows one achievement as a banner that slides in, stays for a while, slides back and then
 * removes itself. A Show overload fills the icon, title and reason, and may also fill a gold or a
 * silver reward. It mirrors the layout for Arabic and then tweens the object from StartPosition to
 * EndPosition. When that tween completes, iTween calls OnFinishShow by name, which runs WaitTime:
 * it waits Duration seconds and tweens back to StartPosition, after which OnFinishHide destroys
 * the object and runs the stored callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class GarageAchievementItem : MonoBehaviour
{
    public tk2dBaseSprite Icon;

    public tk2dTextMesh Title;
    public tk2dTextMesh Reason;
    public tk2dTextMesh RewardText;
    public tk2dTextMesh GoldText;
    public tk2dTextMesh SilverText;

    /// <summary>
    /// Set by Show and read in OnFinishHide, so a second Show before the banner hides replaces the
    /// earlier callback.
    /// </summary>
    private Action callbackAction;

    [HideInInspector]
    public Vector3 StartPosition;

    [HideInInspector]
    public Vector3 EndPosition;

    [HideInInspector]
    public float Duration = 2.0f;

    void Awake()
    {
        // Defaults only: EndPosition is 100 world units left of the spawn point, so x = 300 gives
        // StartPosition.x = 300 and EndPosition.x = 200; callers may overwrite both before calling
        // Show.
        StartPosition = EndPosition = transform.position;
        this.EndPosition.x = this.EndPosition.x - 100;
    }
    void Start()
    {

    }

    void Update()
    {

    }

    public void UpdateToLanguage()
    {
        // Keeps only the magnitude of each local x and then picks the sign per language, so
        // calling this again gives the same layout, e.g. a title at x = -40 becomes +40 for Arabic
        // and -40 otherwise.
        float iconDist = Mathf.Abs(Icon.transform.localPosition.x);
        float titleDist = Mathf.Abs(Title.transform.localPosition.x);
        float reasonDist = Mathf.Abs(Reason.transform.localPosition.x);
        float rewardDist = Mathf.Abs(RewardText.transform.localPosition.x);
        float goldDist = Mathf.Abs(GoldText.transform.localPosition.x);

        if (MetaGame.instance.LanguageSelected == (int)User.Languages.Arabic)
        {
            // For Arabic the icon, title and reason go to the right of the banner centre (positive
            // x) and the reward labels go to the left; the else branch mirrors this.
            iconDist *= 1.0f;
            titleDist *= 1.0f;
            reasonDist *= 1.0f;
            rewardDist *= -1.0f;
            goldDist *= -1.0f;

            Title.anchor = TextAnchor.MiddleRight;
            Reason.anchor = TextAnchor.UpperRight;
            RewardText.anchor = TextAnchor.MiddleRight;
            // Reason.text must already hold the new text here, which is why both Show overloads
            // assign it before calling UpdateToLanguage.
            GameTools.FlipLines(Reason, Reason.text);
        }
        else
        {
            iconDist *= -1.0f;
            titleDist *= -1.0f;
            reasonDist *= -1.0f;
            rewardDist *= 1.0f;
            goldDist *= 1.0f;

            Title.anchor = TextAnchor.MiddleLeft;
            Reason.anchor = TextAnchor.UpperLeft;
            RewardText.anchor = TextAnchor.MiddleLeft;
        }

        Icon.transform.localPosition = new Vector3(iconDist, Icon.transform.localPosition.y, Icon.transform.localPosition.z);
        Title.transform.localPosition = new Vector3(titleDist, Title.transform.localPosition.y, Title.transform.localPosition.z);
        Reason.transform.localPosition = new Vector3(reasonDist, Reason.transform.localPosition.y, Reason.transform.localPosition.z);
        RewardText.transform.localPosition = new Vector3(rewardDist, RewardText.transform.localPosition.y, RewardText.transform.localPosition.z);
        GoldText.transform.localPosition = new Vector3(goldDist, GoldText.transform.localPosition.y, GoldText.transform.localPosition.z);
        // The silver label reuses the gold x, so whichever currency label is active sits in the
        // same spot.
        SilverText.transform.localPosition = new Vector3(goldDist, SilverText.transform.localPosition.y, SilverText.transform.localPosition.z);
    }

    public void Show(Action callback = null)
    {
        this.callbackAction = callback;
        // MoveTo without "islocal" tweens the world position over 0.5 s, so EndPosition must be in
        // world space; the "onstart" and "oncomplete" method names are called on this object.
        iTween.MoveTo(this.gameObject, iTween.Hash("position", EndPosition, "time", 0.5f, "onstart", "OnBeginShow", "oncomplete", "OnFinishShow"));
    }

    public void Show(string iconName, string title, string reason, Action callback = null)
    {
        this.Icon.SetSprite(iconName);
        this.Title.text = title;
        this.Reason.text = reason;

        // Layout is set while the reward labels may still be active; hiding them afterwards does
        // not change the positions already applied.
        UpdateToLanguage();

        this.RewardText.gameObject.SetActive(false);
        this.GoldText.gameObject.SetActive(false);
        this.SilverText.gameObject.SetActive(false);

        this.Show(callback);
    }

    public void Show(string iconName, string title, string reason, int reward, bool isGold = false, Action callback = null)
    {
        this.Icon.SetSprite(iconName);
        this.Title.text = title;
        this.Reason.text = reason;

        // RewardText is switched on before the layout pass, and exactly one of the gold or silver
        // labels is switched on below.
        this.RewardText.gameObject.SetActive(true);

        UpdateToLanguage();

        if (isGold)
        {
            this.SilverText.gameObject.SetActive(false);
            this.GoldText.gameObject.SetActive(true);
            this.GoldText.text = reward.ToString();
        }
        else
        {
            this.GoldText.gameObject.SetActive(false);
            this.SilverText.gameObject.SetActive(true);
            this.SilverText.text = reward.ToString();
        }

        this.Show(callback);
    }

    void OnBeginShow()
    {

    }

    void OnFinishShow()
    {
        // Started by name, so it could also be stopped by the name "WaitTime".
        StartCoroutine("WaitTime");
    }

    void OnBeginHide()
    {

    }

    void OnFinishHide()
    {
        // Destroy takes effect at the end of the frame, so the callback below still runs and may
        // start the next banner.
        Destroy(gameObject);
        if (callbackAction != null)
        {
            callbackAction();
        }
    }

    IEnumerator WaitTime()
    {
        // Duration is read when the wait begins, so a value set before Show takes effect.
        yield return new WaitForSeconds(Duration);
        iTween.MoveTo(this.gameObject, iTween.Hash("position", StartPosition, "time", 0.5f, "onstart", "OnBeginHide", "oncomplete", "OnFinishHide"));
    }
}
