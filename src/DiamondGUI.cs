/*
 * Displays the player's gold count and animates its changes. While enabled it listens to
 * MetaGame's gold change delegate; each change sets a target that Update counts toward with
 * SmoothDamp. A gain scales the parent up until counting finishes, while a loss or an unchanged
 * value spawns floating text showing the difference. Either kind of change plays an earned or
 * spent sound.
 */
using UnityEngine;

public class DiamondGUI : MonoBehaviour {
    [Range(0, 3)]
    public float SmoothTime = 1.0f;

    private tk2dTextMesh textMesh;
    /// <summary>
    /// currentValue is the number shown, targetValue the real gold total, and vel the SmoothDamp
    /// state.
    /// </summary>
    private float currentValue, targetValue, vel;

    [SerializeField]
    private GameObject FloatingTextPrefab;

    [SerializeField]
    private FloatingText.ValueByTime[] alpha;

    [SerializeField]
    private Vector3 velocity = new Vector3(0.0f, 5.0f, 0.0f);

    [SerializeField]
    private Vector2 spawnOffset;

    [SerializeField]
    private float lifeSpan = 1.0f;

    public float GainAnimationScale = 3.0f;

    [Range(0.0f, 2.0f)]
    public float GainAnimationTime = 0.75f;

    private SoundPlayer soundPlayer;
    private Transform parent;
    /// <summary>
    /// Parent scale read in Awake, the base for the gain pulse.
    /// </summary>
    private Vector3 originalScale;

    /// <summary>
    /// True while the parent is enlarged; Update shrinks it back once counting stops.
    /// </summary>
    private bool isCounting = false;
    private bool isAnimatedUp = false;

    private void Awake()
    {
        textMesh = GetComponentInChildren<tk2dTextMesh>();
        currentValue = MetaGame.instance.Golds;
        targetValue = currentValue;
        textMesh.text = "" + (int)currentValue;

        soundPlayer = GetComponent<SoundPlayer>();

        parent = transform.parent;
        originalScale = parent.localScale;
    }

    void OnEnable()
    {
        MetaGame.instance.Delegate_GoldChange += onDiamondsChange;
        // The target is synced again on enable, because changes made while disabled were not
        // heard.
        targetValue = MetaGame.instance.Golds;
    }

    void OnDisable()
    {
        MetaGame.instance.Delegate_GoldChange -= onDiamondsChange;
    }

    private void Update()
    {
        // Q and W add or remove one gold on each frame that GameInfo.GetKey reports them.
        if (GameInfo.GetKey(KeyCode.Q))
        {
            MetaGame.instance.Golds += 1;
        }

        if (GameInfo.GetKey(KeyCode.W))
        {
            MetaGame.instance.Golds-=1;
        }

        // Counting stops within 0.1 of the target; the text is rounded, so it lands on the target
        // value.
        if (Mathf.Abs(currentValue - targetValue) > 0.1f)
        {
            isCounting = true;
            currentValue = Mathf.SmoothDamp(currentValue, targetValue, ref vel, SmoothTime);
            textMesh.text = "" + Mathf.RoundToInt(currentValue);
        }
        else
        {
            isCounting = false;
        }

        if (isAnimatedUp && !isCounting)
        {
            AnimateParent(false);
        }
    }

    private void onDiamondsChange(int oldVal, int newVal)
    {
        targetValue = newVal;

        // create floating text
        if (newVal > oldVal)
        {
            AnimateParent();
        }
        else if (FloatingTextPrefab != null)
        {
            // The floating text is parented here and shifted by spawnOffset in local space.
            GameObject floatingTextObject = (GameObject)Instantiate(FloatingTextPrefab, transform.position, Quaternion.identity);
            floatingTextObject.transform.parent = transform;
            floatingTextObject.transform.Translate(spawnOffset, Space.Self);

            FloatingText floatingText = floatingTextObject.GetComponent<FloatingText>();
            if (floatingText != null)
            {
                // In this branch newVal is at most oldVal, so a change from 50 to 30 reads -20,
                // and an unchanged value reads 0.
                int delta = newVal - oldVal;
                string textToDisplay = delta.ToString();

                if (delta > 0)
                {
                    textToDisplay = "+" + textToDisplay;
                }

                tk2dTextMesh textMesh = floatingTextObject.GetComponent<tk2dTextMesh>();
                textMesh.text = textToDisplay;
                floatingText.SetColor(this.textMesh.color, this.textMesh.color2);
                floatingText.StartFloating(lifeSpan, alpha, velocity);
            }
        }

        if (soundPlayer != null)
        {
            if (newVal > oldVal)
            {
                soundPlayer.EssentialSFXCatagory = SoundData.Catagory_EssentialSFX.CatagoryEnum.CashEarned;
            }
            else
            {
                soundPlayer.EssentialSFXCatagory = SoundData.Catagory_EssentialSFX.CatagoryEnum.CashSpent;
            }

            soundPlayer.Play(true);
        }
    }

    /// <summary>
    /// Stops any running parent tween first so the two directions do not overlap. Each direction
    /// takes half of GainAnimationTime; with the defaults the parent grows to 3 times its scale
    /// over 0.375 seconds.
    /// </summary>
    private void AnimateParent(bool up = true)
    {
        iTween.Stop(parent.gameObject);
        if (up)
        {
            isAnimatedUp = true;
            parent.localScale = originalScale;
            iTween.ScaleTo(parent.gameObject, iTween.Hash("time", GainAnimationTime * 0.5f, "scale", originalScale * GainAnimationScale));
        }
        else
        {
            isAnimatedUp = false;
            iTween.ScaleTo(parent.gameObject, iTween.Hash("time", GainAnimationTime * 0.5f, "scale", originalScale));
        }
    }
}
