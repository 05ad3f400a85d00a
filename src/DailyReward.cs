/*
 * Shows a reward box once per MetaGame.DAILY_REWARD_TIME hours and pays a random amount of silver
 * or gold. DialyRewardAvailability checks a stored timestamp and calls ShowBox. A tap on the box
 * starts its animation and fade, then Invoke runs PlayBoxParticals after 0.47 s and
 * ShowRewardAmount after 1.2 s. ShowRewardAmount picks the currency and amount and flies the coin
 * toward its UI icon. The last tween's completion, completeItween, credits MetaGame and closes the
 * window.
 */
using UnityEngine;

public class DailyReward : MonoBehaviour
{

    public tk2dBaseSprite CoinSprite;
    public tk2dTextMesh SilverRewardText;

    public tk2dTextMesh GoldRewardText;
    public GameObject Window;
    public bool ShowReward;
    public tk2dBaseSprite RewardBox;
    public GameObject RewardParticals;
    public tk2dBaseSprite RewardEffect;

    [Range(0, 100)]
    public float silverCoinsChance = 90;

    [MinMaxSlider(10f, 100f)]
    public Vector2 SilverCoinAmount = new Vector2(10f, 100f);

    [MinMaxSlider(1f, 10f)]
    public Vector2 GoldCoinAmount = new Vector2(1f, 10f);

    public float EnterScaleTime;
    public float DelayToShowReward;
    public tk2dUIItem BoxCollider;
    public tk2dTextMesh TapToOpenText;

    private float TextAlpha;

    private Animation BoxAnimation;
    /// <summary>
    /// Blocks further taps once the box is opened; ShowBox clears it for the next reward.
    /// </summary>
    private bool isOpened;

    [SerializeField]
    private Transform UIGoldIcon, UISilverIcon;

    private SoundPlayer soundPlayer;

    public bool IsMenuOpened { get; private set; }

    private Vector3 targetPosition;
    /// <summary>
    /// Only one of these is nonzero between ShowRewardAmount and completeItween.
    /// </summary>
    private int GoldAmount;
    private int SilverAmount;

    void Start()
    {
        IsMenuOpened = false;
        soundPlayer = GetComponent<SoundPlayer>();
        BoxAnimation = RewardBox.GetComponent<Animation>();
        Window.SetActive(false);
        RewardParticals.SetActive(false);
        TapToOpenText.gameObject.SetActive(true);
        RewardBox.transform.localScale = Vector3.one;

        // effects
        CoinSprite.transform.localScale = Vector3.zero;
        TextAlpha = 1;
    }
    void OnEnable()
    {
        // Subscribed only while enabled, so a disabled reward object ignores box clicks.
        BoxCollider.OnClick += DailyReward_OnClick;
    }
    void OnDisable()
    {
        BoxCollider.OnClick -= DailyReward_OnClick;
    }

    void DailyReward_OnClick()
    {
        if (!isOpened)
        {
            isOpened = true;
            // Play, Rewind, Play restarts the clip from its first frame even if it was left at its
            // end.
            BoxAnimation.Play();
            BoxAnimation.Rewind();
            BoxAnimation.Play();
            RewardEffect.gameObject.SetActive(true);
            TapToOpenText.gameObject.SetActive(false);
            // Tweens a value from 1 to 0 over 0.9 s and passes it to FadeBox on this object at
            // each step.
            iTween.ValueTo(RewardBox.gameObject, iTween.Hash("from", 1, "to", 0, "time", 0.9f, "easetype", iTween.EaseType.easeInOutCubic, "onupdate", "FadeBox", "onupdatetarget", this.gameObject));

            Invoke("PlayBoxParticals", 0.47f);
            Invoke("ShowRewardAmount", 1.2f);

        }
    }

    public void PlayBoxParticals()
    {
        RewardParticals.SetActive(true);
        RewardParticals.GetComponent<ParticleSystem>().Play();
    }

    public void FadeBox(float alpha)
    {
        RewardBox.color = new Color(RewardBox.color.r, RewardBox.color.g, RewardBox.color.b, alpha);
        RewardEffect.color = new Color(RewardEffect.color.r, RewardEffect.color.g, RewardEffect.color.b, alpha);
    }



    public void DialyRewardAvailability()
    {
        string lastIssueTime = EncryptedPlayerPrefs.GetString("DailyBonusTime", "null"); ;

        if (lastIssueTime == "null") // first time see this
        {
            ShowBox();
            EncryptedPlayerPrefs.SetString("DailyBonusTime", System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        else
        {
            System.DateTime lastIssueDate = System.DateTime.Parse(lastIssueTime, System.Globalization.CultureInfo.InvariantCulture);
            System.TimeSpan ts = (System.DateTime.Now - lastIssueDate);
            // The stamp is renewed before the box appears, so a box closed without opening still
            // uses up the period. Times are local and written in invariant culture to match the
            // Parse above.
            if (ts.TotalHours > MetaGame.DAILY_REWARD_TIME)
            {
                EncryptedPlayerPrefs.SetString("DailyBonusTime", System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
                ShowBox();
            }
        }
    }
    public void ShowBox()
    {
        IsMenuOpened = true;
        isOpened = false;
        RewardBox.gameObject.SetActive(true);
        if (soundPlayer)
        {
            soundPlayer.Play(true);
        }

        // fade box Image
        RewardBox.color = new Color(RewardBox.color.r, RewardBox.color.g, RewardBox.color.b, 1);
        // Restores full alpha, since FadeBox left both sprites at 0 after the previous opening.
        RewardEffect.color = new Color(RewardEffect.color.r, RewardEffect.color.g, RewardEffect.color.b, 1);

        RewardEffect.gameObject.SetActive(true);

        Window.SetActive(true);
        TapToOpenText.gameObject.SetActive(true);

        iTween.ScaleTo(RewardBox.gameObject, Vector3.one, EnterScaleTime);
    }
    public void ShowRewardAmount()
    {

        // Float Random.Range truncated toward zero, so 57.8 becomes 57. Both amounts are drawn,
        // but only one is kept below.
        int randomCoinSilverAmount = (int)Random.Range(SilverCoinAmount.x, SilverCoinAmount.y);
        int randomCoinGoldAmout = (int)Random.Range(GoldCoinAmount.x, GoldCoinAmount.y);

        float rand = Random.Range(0f, 100f);
        // With silverCoinsChance 90, draws from 0 to 90 give silver, so about nine rewards in ten
        // are silver.
        if (rand <= silverCoinsChance)
        {
            CoinSprite.SetSprite("silver_coin");
            targetPosition = UISilverIcon.position;
            SilverAmount = randomCoinSilverAmount;
            SilverRewardText.text = randomCoinSilverAmount.ToString();
            GoldRewardText.text = string.Empty;
        }
        else
        {
            CoinSprite.SetSprite("gold_coin");
            targetPosition = UIGoldIcon.position;
            GoldAmount = randomCoinGoldAmout;
            GoldRewardText.text = randomCoinGoldAmout.ToString();
            SilverRewardText.text = string.Empty;
        }

        // The coin pops to full size over 1 s. After a 1.5 s delay it moves to the icon and
        // shrinks to 0.2 over 0.8 s; only the shrink tween calls completeItween.
        iTween.ScaleTo(CoinSprite.gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutElastic, "time", 1));
        iTween.MoveTo(CoinSprite.gameObject, iTween.Hash("position", targetPosition, "easetype", iTween.EaseType.easeInExpo, "delay", 1.5f, "time", 0.8f));
        iTween.ScaleTo(CoinSprite.gameObject, iTween.Hash("scale", Vector3.one * 0.2f, "easetype", iTween.EaseType.easeInQuad, "delay", 1.5f, "time", 0.8f, "oncomplete", "completeItween", "oncompletetarget", this.gameObject));


    }
    private void completeItween()
    {
        if (GoldAmount > 0)
        {
            MetaGame.instance.Golds += GoldAmount;
        }
        else if (SilverAmount > 0)
        {
            MetaGame.instance.Silvers += SilverAmount;
        }

        // Both are cleared so a later completion can't pay again.
        GoldAmount = 0;
        SilverAmount = 0;
             
        Window.SetActive(false);
        IsMenuOpened = false;
        RewardParticals.SetActive(false);

        // Puts the coin back, hidden at the center, ready for the next ShowRewardAmount.
        CoinSprite.transform.localPosition = Vector3.zero;
        CoinSprite.transform.localScale = Vector3.zero;


    }
    void Update()
    {
        // The inspector flag and the D key open the box directly, skipping the timestamp check.
        // The flag is cleared so it fires once.
        if ((ShowReward == true) || GameInfo.GetKeyDown(KeyCode.D))
        {
            ShowReward = false;
            ShowBox();
        }

        if (TapToOpenText.gameObject.activeSelf)
        {
            // Alpha drops by 1 per second and jumps back to 1 at 0.2, so the prompt pulses about
            // every 0.8 s.
            TextAlpha -= Time.deltaTime;
            if (TextAlpha <= 0.2f)
                TextAlpha = 1f;

            TapToOpenText.color = new Color(TapToOpenText.color.r, TapToOpenText.color.g, TapToOpenText.color.b, TextAlpha);
        }
    }
}
