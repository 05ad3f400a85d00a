/*
 * Pulses a tk2d sprite's alpha between minAlpha and maxAlpha. Each frame a triangle wave of real
 * time moves t from 0 up to 1 and back down. getAlpha passes t through the easing curve chosen in
 * the inspector, and Update writes the result into the sprite's color while keeping its RGB.
 */
using UnityEngine;

public class FadeInOut : MonoBehaviour {
    public enum EasingType
    {
        Linear,
        Sin,
        Bounce,
        Quad,
        Cubic,
        Quart,
        Quint,
        Expo,
        Circ,
        Back,
        Elastic
        
    }
    [SerializeField]
    private EasingType easeType;
    [SerializeField]
    private float speed=1;
    [SerializeField]
    [Range(0,1)]
    private float minAlpha;
    [SerializeField]
    [Range(0, 1)]
    private float maxAlpha = 1;

    private float currentAlpha=1;
    private tk2dBaseSprite sprite;
    private float t = 0;

	void Start () {
        // Update writes to this sprite every frame, so the object needs a tk2dBaseSprite of its
        // own.
        sprite = GetComponent<tk2dBaseSprite>();
	}
    // Update is called once per frame
    void Update()
    {
        float x = Time.realtimeSinceStartup * speed;
        float min = Mathf.Floor(x);
        float max = Mathf.Ceil(x);
        // This gives a triangle wave with a period of 2/speed seconds. For x = 2.3, floor 2 and
        // ceil 3 give 0 and 1, so t = 0.3. For x = 3.3 they give 1 and 0, so t = 0.7 on the way
        // back down.
        t = Mathf.Lerp((min % 2f), (max % 2f),x-min);
        
        currentAlpha = getAlpha(t);
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, currentAlpha);
    }

    /// <summary>
    /// Maps t to an alpha with the ease-in curve named by easeType, passing minAlpha and maxAlpha
    /// as the curve's bounds. Any value outside the enum falls through to full opacity.
    /// </summary>
    float getAlpha(float t)
    {
        switch (easeType)
        { 
            case EasingType.Back:
                return EasingCurves.easeInBack(minAlpha, maxAlpha, t);
            case EasingType.Bounce:
                return EasingCurves.easeInBounce(minAlpha, maxAlpha, t);
            case EasingType.Circ:
                return EasingCurves.easeInCirc(minAlpha, maxAlpha, t);
            case EasingType.Cubic:
                return EasingCurves.easeInCubic(minAlpha, maxAlpha, t);
            case EasingType.Elastic:
                return EasingCurves.easeInElastic(minAlpha, maxAlpha, t);
            case EasingType.Expo:
                return EasingCurves.easeInExpo(minAlpha, maxAlpha, t);
            case EasingType.Linear:
                return EasingCurves.linear(minAlpha, maxAlpha, t);
            case EasingType.Quad:
                return EasingCurves.easeInQuad(minAlpha, maxAlpha, t);
            case EasingType.Quart:
                return EasingCurves.easeInQuart(minAlpha, maxAlpha, t);
            case EasingType.Quint:
                return EasingCurves.easeInQuint(minAlpha, maxAlpha, t);
            case EasingType.Sin:
                return EasingCurves.easeInSine(minAlpha, maxAlpha, t);
        
        }
        return 1;
    }
}
