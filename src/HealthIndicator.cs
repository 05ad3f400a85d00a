/*
 * Shows a health sprite colored between low, medium and full health colors. At or below half
 * health it also shows a pulsing copy whose scale and alpha follow keyframe curves, cycling faster
 * as health drops. Start finds the sprite and either reuses or instantiates the pulse sprite.
 * Update shows or hides both from the static isDisplayed flag and refreshes color and pulse while
 * shown; OnValidate lets the debug flag preview the color in the editor.
 */
using UnityEngine;

public class HealthIndicator : MonoBehaviour {

    [System.Serializable]
    public class Pulse
    {
        public FloatingText.ValueByTime[] Scale;
        public FloatingText.ValueByTime[] Alpha;
        [Range(0, 5)]
        public float YellowCycleTime=2;
        [Range(0, 5)]
        public float RedCycleTime=0.25f;
    }
    [System.Serializable]
    public class ColorOverlay
    {
        public Color FullHealthColor=Color.green;
        public Color MediumHealthColor=Color.yellow;
        public Color LowHealthColor = Color.red;
    }

    public enum PulseCreationMode : int
    { 
        UseExistingSprite=0,
        InstantiateNew=1
    }

    [SerializeField]
    private PulseCreationMode pulseCreationMode;
    [SerializeField]
    private tk2dBaseSprite pulseSprite;

    [Range(0, 100)]
    public float Health = 100;

    public Pulse PulseAnimation = new Pulse();
    public ColorOverlay Colors = new ColorOverlay();

    [SerializeField]
    private bool debug;

    private tk2dBaseSprite sprite;
    private tk2dBaseSprite pulse;
    private Color currentColor=Color.white;
    private float time;
    private float pulseOriginalScale;

    /// <summary>
    /// Static, so one flag shows or hides every instance together; debug mode sets it to true and
    /// never clears it.
    /// </summary>
    public static bool isDisplayed=false;

	void Start () 
    {
        // The first tk2dBaseSprite in this object or its children becomes the colored sprite,
        // which Update shows and hides.
        sprite = GetComponentInChildren<tk2dBaseSprite>();

        if (pulseSprite != null)
        {
            if (pulseCreationMode == PulseCreationMode.InstantiateNew)
            {
                GameObject p = Instantiate(pulseSprite.gameObject) as GameObject;
                // The copy becomes a sibling of the colored sprite with the same position and
                // rotation, so the pulse overlays it.
                p.transform.parent = sprite.transform.parent;
                p.transform.position = sprite.transform.position;
                p.transform.rotation = sprite.transform.rotation;
                p.name = "Pulse";
                pulse = p.GetComponent<tk2dBaseSprite>();
            }
            else
            {
                pulse = pulseSprite;
            }
            // The x scale is recorded once, and UpdatePulse applies its keyframe scale uniformly
            // as a multiple of it.
            pulseOriginalScale = pulse.scale.x;
        }
	}
    void OnValidate()
    {
        if (debug)
        {
            if (sprite == null)
                sprite = GetComponentInChildren<tk2dBaseSprite>();
            if (sprite != null)
                UpdateColor();
        }
    }
	// Update is called once per frame
	void Update () 
    {
        if (debug)
            isDisplayed = true;

        if (isDisplayed)
        {
            UpdateColor();
            UpdatePulse();
            sprite.gameObject.SetActive(true);
            if(pulse!=null)
                pulse.gameObject.SetActive(true);
        }
        else
        {
            sprite.gameObject.SetActive(false);
            if (pulse != null)
                pulse.gameObject.SetActive(false);
        }
	}

    void UpdateColor()
    {
        // Health 75 gives 75/50 - 1 = 0.5, halfway from medium to full; health 25 gives 25/50 =
        // 0.5, halfway from low to medium.
        if (Health > 50)
            currentColor = Color.Lerp(Colors.MediumHealthColor, Colors.FullHealthColor, Health / 50f - 1f);
        else
            currentColor = Color.Lerp(Colors.LowHealthColor, Colors.MediumHealthColor, Health / 50f);

        sprite.color = currentColor;

        // Rebuilds the rotation from the object's own forward direction with world up, removing
        // any roll.
        transform.rotation = Quaternion.LookRotation(transform.forward, Vector3.up);
    }

    void UpdatePulse()
    {
        if (pulse != null)
        {
            if (Health <= 50)
            {
                float lifeSpan = GameTools.MapValueToRange(Health, 0, 50, PulseAnimation.RedCycleTime, PulseAnimation.YellowCycleTime);
                // Advancing by deltaTime/lifeSpan makes one cycle last lifeSpan seconds.
                // MoveTowards stops exactly at 1, so the equality test below reliably wraps time
                // back to 0.
                float currentSpeed = (1.0f / lifeSpan) * Time.deltaTime;
                time = Mathf.MoveTowards(time, 1, currentSpeed);
                float a = GetAlpha(PulseAnimation.Alpha, time);
                float s = GetAlpha(PulseAnimation.Scale, time);

                pulse.scale = Vector3.one * s * pulseOriginalScale;
                pulse.color = new Color(currentColor.r, currentColor.g, currentColor.b, a);

                if (time == 1)
                    time = 0;
            }
            else
            {
                // Above half health the pulse returns to its original scale and becomes fully
                // transparent, and its cycle restarts from 0 next time.
                time = 0;
                pulse.scale = Vector3.one * pulseOriginalScale;
                pulse.color = new Color(currentColor.r, currentColor.g, currentColor.b, 0);
            }
        }
    }
    /// <summary>
    /// Uses the same keyframe lookup as FloatingText, but takes the cycle position in 0..1 directly
    /// as t and returns 1 when no key range contains it.
    /// </summary>
    float GetAlpha(FloatingText.ValueByTime[] alpha,float lifeTime)
    {
        float t = lifeTime;
        for (int i = 0; i < alpha.Length; i++)
        {
            if (i == alpha.Length - 1)
            {
                if (i > 0 && t >= alpha[i].Time && t <= alpha[i - 1].Time)
                {
                    return Mathf.Lerp(alpha[i - 1].Value, alpha[i].Value, (t - alpha[i - 1].Time) / (alpha[i].Time - alpha[i - 1].Time));
                }
            }
            else
            {
                if (t >= alpha[i].Time && t <= alpha[i + 1].Time)
                {
                    return Mathf.Lerp(alpha[i].Value, alpha[i + 1].Value, (t - alpha[i].Time) / (alpha[i + 1].Time - alpha[i].Time));
                }
            }
        }
        return 1;
    }
}
