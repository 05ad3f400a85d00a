/*
 * Animates the player's level and experience bar. Experience reported by MetaGame's XP delegate is
 * queued in addedXP, and Update feeds it into currentXP at a fixed rate or with SmoothDamp,
 * setting the fill by clipping the sprite width. Reaching the top of the level range advances the
 * shown level, recomputes the range, flashes a glow and pauses feeding for levelUpPauseTime. The
 * glow fades in and out through two chained iTween value tweens and is then destroyed.
 */
using UnityEngine;

public class ExperienceBar : MonoBehaviour {
    private float levelMaxXP;
    private float levelMinXP;

    private int currentLevel = 1;
    private float currentXP;
    private float addedXP = 0;

    public int BaseXP = 1000;
    public int LevelIncrement = 1000;

    public enum EaseMode
    {
        LinearSpeed,
        SmoothDamp
    }

    [SerializeField]
    private EaseMode easeMode;

    [ShowIfInt("easeMode", (int)EaseMode.LinearSpeed)]
    [SerializeField]
    private float XPSpeed = 0;

    [SerializeField]
    private GameObject glowTemplate;

    [ShowIfInt("easeMode", (int)EaseMode.SmoothDamp)]
    [SerializeField]
    private float smoothTime = 1.0f;


    [SerializeField]
    private tk2dClippedSprite FillingBar;
    /// <summary>
    /// Clip width of the full bar, read in Start; Progress is the current clip width divided by it.
    /// </summary>
    private float originalWidth;
    private float smoothVel;

    private tk2dUIProgressBar bar;
    public tk2dTextMesh levelText;

    [SerializeField]
    private float levelUpPauseTime = 1.5f;
    /// <summary>
    /// Counts down the level-up pause; no experience is fed while it is above zero.
    /// </summary>
    private float pauseTimer = 0;

    [SerializeField]
    private bool resetLevel = false;

    private SoundPlayer soundPlayer;

    /// <summary>
    /// Values above 1 widen the clip past the full width, and the getter reads them back as above
    /// 1.
    /// </summary>
    public float Progress
    {
        get { return FillingBar.ClipRect.width / originalWidth; }
        set { FillingBar.ClipRect = new Rect(FillingBar.ClipRect.x, FillingBar.ClipRect.y, originalWidth * value, FillingBar.ClipRect.height); }
    }


	/// <summary>
	/// Starts from MetaGame's stored XP and level, so the bar shows the saved state with nothing
	/// pending.
	/// </summary>
	private void Start () {
        currentXP = MetaGame.instance.XP;
        bar = GetComponent<tk2dUIProgressBar>();
        currentLevel = MetaGame.instance.Level;
        originalWidth = FillingBar.ClipRect.width;

        UpdateLevelExtremeXP();

        soundPlayer = GetComponent<SoundPlayer>();
	}

    void OnEnable()
    {
        MetaGame.instance.Delegate_XPGain += OnGainXP;
    }

    void OnDisable()
    {
        MetaGame.instance.Delegate_XPGain -= OnGainXP;
    }

    /// <summary>
    /// One-shot inspector switch that writes level 1 and xp 0 to the saved prefs and clears itself.
    /// </summary>
    void OnValidate()
    {
        if (resetLevel)
        {
            resetLevel = false;

            EncryptedPlayerPrefs.SetInt("level", 1);
            EncryptedPlayerPrefs.SetInt("xp", 0);
        }
    }

    /// <summary>
    /// Level L spans from BaseXP + (L - 2) * LevelIncrement (0 for level 1) up to BaseXP + (L - 1)
    /// * LevelIncrement; with both set to 1000 and level 3, the range is 2000 to 3000, and 2500 XP
    /// fills the bar to 0.5.
    /// </summary>
    private void UpdateLevelExtremeXP()
    {
        levelMaxXP = GeneralSettings.Instance.Experience.BaseXP + (currentLevel - 1) * GeneralSettings.Instance.Experience.LevelIncrement;

        if (currentLevel == 1)
        {
            levelMinXP = 0;
        }
        else
        {
            levelMinXP = GeneralSettings.Instance.Experience.BaseXP + (currentLevel - 2) * GeneralSettings.Instance.Experience.LevelIncrement;
        }

        levelText.text = currentLevel.ToString();

        Progress = (currentXP - levelMinXP) / (levelMaxXP - levelMinXP);
    }

    private void Update()
    {
        if (pauseTimer <= 0)
        {
            if (addedXP > 0)
            {
                float addedVal = 0;

                // if this is linear
                if (easeMode == EaseMode.LinearSpeed)
                {
                    // add a specific amount of experience, up to the amount we've earned
                    addedVal = Mathf.Min(XPSpeed * Time.deltaTime, addedXP);
                    addedXP -= addedVal;
                    currentXP += addedVal;
                }
                else
                {
                    // SmoothDamp shrinks the pending amount toward zero, and whatever it removed
                    // this frame is added to currentXP.
                    float lastXP = addedXP;
                    addedXP = Mathf.SmoothDamp(addedXP, 0, ref smoothVel, smoothTime);
                    addedVal = lastXP - addedXP;
                    currentXP += addedVal;
                }

                Progress = (currentXP - levelMinXP) / (levelMaxXP - levelMinXP);

                // if we achieved maximum exp, then call on level up
                if (Progress >= 1)
                {
                    // One level per crossing: extra XP stays in currentXP and is measured against
                    // the next range after the pause, so a large gain climbs levels one pause at a
                    // time.
                    ++currentLevel;
                    OnGainLevel(currentLevel);
                    pauseTimer = levelUpPauseTime;
                }
            }
        }
        else
        {
            pauseTimer -= Time.deltaTime;
        }

        // Up arrow adds 10 XP through MetaGame on each frame that GameInfo.GetKey reports it.
        if (GameInfo.GetKey(KeyCode.UpArrow))
        {
            AddExperience(10);
        }
    }

    /// <summary>
    /// Refreshes the range and label, runs the glow, plays the level sound and notifies the garage
    /// manager.
    /// </summary>
    private void OnGainLevel(int newLevel)
    {
        UpdateLevelExtremeXP();

        if (glowTemplate)
        {
            GameObject glow = (GameObject)Instantiate(glowTemplate);
            glow.transform.localScale = transform.localScale;
            glow.transform.parent = transform;
            glow.transform.localPosition = Vector3.zero;

            tk2dBaseSprite[] sprites = glow.GetComponentsInChildren<tk2dBaseSprite>();
            // The fade-in sets alpha from 0 to 1 on every glow sprite over half the pause, and its
            // completion receives the sprite array so the fade-out can reuse it; without sprites,
            // the glow is removed after 3 seconds.
            if (sprites.Length >= 1)
            {
                iTween.ValueTo(
                    glow,
                    iTween.Hash(
                        "from", 0,
                        "to", 1,
                        "time", (levelUpPauseTime * 0.5f),
                        "onupdate", (System.Action<object>)(newX =>
                        {
                            for (int i = 0; i < sprites.Length; i++)
                            {
                                sprites[i].color = new Color(
                                    sprites[i].color.r,
                                    sprites[i].color.g,
                                    sprites[i].color.b,
                                    (float)newX);
                            }
                        }),
                        "oncomplete", "OnITweenEaseInCompleted",
                        "oncompletetarget", this.gameObject,
                        "oncompleteparams", sprites
                    )
                );
            }
            else
            {
                Destroy(glow, 3);
            }
        }

        if (soundPlayer != null)
        {
            soundPlayer.Play(true);
        }

        GarageManager.instance.OnGainLevel(newLevel);
    }

    /// <summary>
    /// Only queues the gain for animation; MetaGame's level is set at once from its total XP, while
    /// the shown level catches up as the bar fills.
    /// </summary>
    private void OnGainXP(int xpGained)
    {
        addedXP += xpGained;
        MetaGame.instance.Level = GeneralSettings.Instance.Experience.ExperienceToLevel(MetaGame.instance.XP);
    }

    public void AddExperience(int exp)
    {
        MetaGame.instance.XP += exp;
    }

    void OnITweenUpdate( float value )
    {

    }

    /// <summary>
    /// Fades the same sprites from 1 to 0 over the second half of the pause, using the first
    /// sprite's parent as the tween object and passing it on to be destroyed.
    /// </summary>
    void OnITweenEaseInCompleted(tk2dBaseSprite[] sprites)
    {
        GameObject obj = sprites[0].transform.parent.gameObject;
        iTween.ValueTo(
            obj,
            iTween.Hash(
                "from", 1,
                "to", 0,
                "time", (levelUpPauseTime * 0.5f),
                "onupdate", (System.Action<object>)(newX =>
                {
                    for (int i = 0; i < sprites.Length; i++)
                    {
                        sprites[i].color = new Color(
                            sprites[i].color.r,
                            sprites[i].color.g,
                            sprites[i].color.b,
                            (float)newX);
                    }
                }),
                "oncomplete", "OnITweenEaseOutCompleted",
                "oncompletetarget", this.gameObject,
                "oncompleteparams", obj
            )
        );
    }

    void OnITweenEaseOutCompleted(GameObject obj)
    {
        Destroy(obj);
    }
}
