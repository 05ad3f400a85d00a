/*
 * Drives a short-lived floating label. Once started, it moves the object at a constant velocity,
 * fades every child tk2dTextMesh through an alpha keyframe curve, and destroys the object when its
 * lifespan runs out. ValueByTime keyframes pair a value with a normalised time in 0..1, and
 * AlphaToZero and ZeroToAlpha build two-key fades. Callers can set the text, colors and velocity
 * and then call StartFloating, or let Start begin it when startFloatingAutomatically is set.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour {
    [System.Serializable]
    public class ValueByTime
    {
        public float Value;
        [Range(0, 1)]
        public float Time;
        
        public ValueByTime(){}
        
        public ValueByTime(float value, float time)
        {
            Value = value;
            Time = time;
        }
        public static ValueByTime[] AlphaToZero(float alpha)
        {
            ValueByTime[] alphaByTime = new ValueByTime[2];
            alphaByTime[0] = new ValueByTime(alpha, 0);
            alphaByTime[1] = new ValueByTime(0, 1);
            return alphaByTime;

        }
        public static ValueByTime[] ZeroToAlpha(float alpha)
        {
            ValueByTime[] alphaByTime = new ValueByTime[2];
            alphaByTime[0] = new ValueByTime(0, 0);
            alphaByTime[1] = new ValueByTime(alpha, 1);
            return alphaByTime;

        }
    }

    [SerializeField]
    private ValueByTime[] alpha;
    [SerializeField]
    private float lifeSpan = 1;
    [SerializeField]
    private Vector3 velocity;

    [SerializeField]
    private bool startFloatingAutomatically = false;

    private bool started;
    private float timeToDestroy;
    private tk2dTextMesh[] textMeshes;

	void Start () 
    {
        // Calling StartFloating before the meshes are collected is fine, because the countdown and
        // fading only run in Update, after Start.
        if (startFloatingAutomatically)
            StartFloating();

        textMeshes= GetComponentsInChildren<tk2dTextMesh>();
        for (int i = 0; i < textMeshes.Length; i++)
        {
            // Both gradient colors start at the first keyframe's alpha, so alpha needs at least
            // one entry; RGB values set earlier through SetColor are kept.
            textMeshes[i].color = new Color(textMeshes[i].color.r, textMeshes[i].color.g, textMeshes[i].color.b, alpha[0].Value);
            textMeshes[i].color2 = new Color(textMeshes[i].color2.r, textMeshes[i].color2.g, textMeshes[i].color2.b, alpha[0].Value);
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (started)
        {
            // Counts down from lifeSpan in scaled game time, so the label freezes while
            // Time.timeScale is zero.
            timeToDestroy -= Time.deltaTime;
            transform.position += (velocity * Time.deltaTime);

            float a = GetAlpha(timeToDestroy);
            for (int i = 0; i < textMeshes.Length; i++)
            {
                tk2dTextMesh textMesh = textMeshes[i];
                textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, a);
                textMesh.color2 = new Color(textMesh.color2.r, textMesh.color2.g, textMesh.color2.b, a);
            }

            if (timeToDestroy <= 0)
                Destroy(this.gameObject);
        }
	}
    /// <summary>
    /// Turns remaining life into elapsed fraction t = 1 - lifeTime/lifeSpan, then lerps inside the
    /// first pair of consecutive keys whose Time range contains t. For example, keys (1,0) and
    /// (0,1) with lifeSpan 2 and 0.5 s left give t = 0.75 and alpha 0.25. Keys are expected in
    /// ascending Time order, and if no range matches the result is 1.
    /// </summary>
    float GetAlpha(float lifeTime)
    {
        float t = 1-lifeTime / lifeSpan;
        for (int i = 0; i < alpha.Length; i++)
        {
            if (i == alpha.Length - 1)
            {
                if (i > 0 && t >= alpha[i].Time && t <= alpha[i - 1].Time)
                {
                    return Mathf.Lerp(alpha[i - 1].Value, alpha[i].Value, (t - alpha[i-1].Time) / (alpha[i].Time - alpha[i-1].Time));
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
    public void SetText(string text)
    {
        // Only the first text mesh found in the children receives the text.
        tk2dTextMesh tm = GetComponentInChildren<tk2dTextMesh>();
        tm.text = text;
    }
    public void SetText(string text, Color col)
    {
        tk2dTextMesh tm = GetComponentInChildren<tk2dTextMesh>();
        tm.text = text;
        // Sets only the first mesh's top color; color2 and any other meshes keep theirs.
        tm.color = col; ;
    }
    public void SetColor(Color color)
    {
        // Collects the meshes here as well, so colors can be set right after instantiation, before
        // Start has run.
        if (textMeshes == null || textMeshes.Length == 0)
            textMeshes = GetComponentsInChildren<tk2dTextMesh>();

        foreach(tk2dTextMesh tm in textMeshes)
        {
            tm.color = color;
            // Multiplying tints the existing second gradient color by the new color instead of
            // replacing it.
            tm.color2 = tm.color2 * color;
        }
    }
    public void SetColor(Color color1,Color color2)
    {
        if (textMeshes == null || textMeshes.Length == 0)
            textMeshes = GetComponentsInChildren<tk2dTextMesh>();

        foreach(tk2dTextMesh tm in textMeshes)
        {
            tm.color = color1;
            tm.color2 = color2;
        }
    }
    public void SetVelocity(Vector3 vel)
    {
        velocity = vel;
    }
    public void StartFloating()
    {
        started = true;
        timeToDestroy = lifeSpan;
    }
    /// <summary>
    /// Replaces the lifespan, keyframes and velocity, then restarts the countdown from the new
    /// lifespan.
    /// </summary>
    public void StartFloating(float lifeTime,ValueByTime[] alpha,Vector3 velocity)
    {
        lifeSpan = lifeTime;
        this.alpha = alpha;
        this.velocity = velocity;
        StartFloating();
    }
}
