/*
 * Plays a one-coin reward animation and credits the coin when it ends. ShowFacebookReward sets
 * MetaGame's FacebookReward flag, fades the effect sprite's alpha from 1 to 0 over 2 seconds, and
 * pops the coin icon from zero to full size. After 1.5 seconds it flies the coin to GoldPosition
 * while shrinking it. When the shrink ends, completeItween hides the reward, adds one gold and
 * resets the icon. Start hides the reward at scene load, and the F key, read through
 * GameInfo.GetKeyDown, replays the animation.
 */
using UnityEngine;

public class FacebookReward : MonoBehaviour {

	public tk2dBaseSprite CoinIcon;
	public Transform GoldPosition;
	public GameObject reward;
	public tk2dBaseSprite rewardEffect;
	void Start () {
        reward.SetActive(false);
        CoinIcon.transform.localScale = Vector3.zero;	
	}
	
	public void ShowFacebookReward()  {
        MetaGame.instance.FacebookReward = true;
        // Alpha is set back to 1 so a replay after an earlier fade starts fully visible.
        rewardEffect.color = new Color(rewardEffect.color.r,rewardEffect.color.g,rewardEffect.color.b,1);
        rewardEffect.gameObject.SetActive(true);
        CoinIcon.transform.localScale = Vector3.zero;
        CoinIcon.transform.localPosition = Vector3.zero;
        reward.SetActive(true);
        // ValueTo animates a plain number: each step calls FadeEffect on this object with the
        // current value, 1 down to 0 over 2 seconds.
        iTween.ValueTo(rewardEffect.gameObject, iTween.Hash(
            "from", 1, "to", 0,
            "time", 2,
            "easetype", iTween.EaseType.linear,
            "onupdate", "FadeEffect",
            "onupdatetarget", gameObject));

        iTween.ScaleTo(CoinIcon.gameObject, iTween.Hash(
            "scale", Vector3.one,
            "easetype", iTween.EaseType.easeOutElastic,
            "time", 1));
        // The move and the shrink both wait 1.5 s, which is 0.5 s after the 1 s pop-in ends. Both
        // last 0.8 s, so the coin travels and shrinks together.
        iTween.MoveTo(CoinIcon.gameObject, iTween.Hash(
            "position", GoldPosition.position,
            "easetype", iTween.EaseType.easeInExpo,
            "delay", 1.5f,
            "time", 0.8f));
        // Only this tween has a completion callback, so each call credits gold once, at about 2.3
        // s.
        iTween.ScaleTo(CoinIcon.gameObject, iTween.Hash(
             "scale", Vector3.one * 0.2f,
             "easetype", iTween.EaseType.easeInQuad,
             "delay", 1.5f,
             "time", 0.8f,
             "oncomplete", "completeItween",
             "oncompletetarget", gameObject));
    }
    void FadeEffect(float value) {
        rewardEffect.color = new Color(rewardEffect.color.r, rewardEffect.color.g, rewardEffect.color.b, value);
    }
    void completeItween() {
        reward.SetActive(false);
        MetaGame.instance.Golds++;
        CoinIcon.transform.localScale = Vector3.zero;
        CoinIcon.transform.localPosition = Vector3.zero;
    }
    void Update()
    {
        if(GameInfo.GetKeyDown(KeyCode.F))
            ShowFacebookReward();
    }
}
