/*
 * Ease-in curves map value from 0 to 1 onto start to end; each returns start at 0 and end at 1 and
 * moves slowly at first. Value is not clamped: easeInCirc gives NaN beyond 1 in size, and
 * easeInBack dips below start before rising.
 */
using UnityEngine;

/// <summary>
/// Ease-in curves from start to end for a value from 0 to 1 (FadeInOut, TouchController).
/// </summary>
public static class EasingCurves
{
    public static float linear(float start, float end, float value)
    {
        return Mathf.Lerp(start, end, value);
    }

    public static float easeInQuad(float start, float end, float value)
    {
        // E.g. value 0.5 covers a quarter of the way, so start 0 and end 10 give 2.5.
        return (end - start) * value * value + start;
    }

    public static float easeInCubic(float start, float end, float value)
    {
        return (end - start) * value * value * value + start;
    }

    public static float easeInQuart(float start, float end, float value)
    {
        return (end - start) * value * value * value * value + start;
    }

    public static float easeInQuint(float start, float end, float value)
    {
        return (end - start) * value * value * value * value * value + start;
    }

    public static float easeInSine(float start, float end, float value)
    {
        return (end - start) * (1 - Mathf.Cos(value * Mathf.PI / 2)) + start;
    }

    public static float easeInExpo(float start, float end, float value)
    {
        // The formula alone gives about 0.001 of the way at value 0 (2 to the power -10), so 0
        // returns start exactly.
        return value <= 0 ? start : (end - start) * Mathf.Pow(2, 10 * (value - 1)) + start;
    }

    public static float easeInCirc(float start, float end, float value)
    {
        return (end - start) * (1 - Mathf.Sqrt(1 - value * value)) + start;
    }

    public static float easeInBounce(float start, float end, float value)
    {
        // The bounce out, mirrored in time and in value.
        float t = 1 - value, b;
        if (t < 1 / 2.75f) b = 7.5625f * t * t;
        else if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; b = 7.5625f * t * t + 0.75f; }
        else if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; b = 7.5625f * t * t + 0.9375f; }
        else { t -= 2.625f / 2.75f; b = 7.5625f * t * t + 0.984375f; }
        return (end - start) * (1 - b) + start;
    }

    public static float easeInBack(float start, float end, float value)
    {
        const float overshoot = 1.70158f;
        // Dips below start first: at value 0.5 the factor is 0.25 * (2.70158 * 0.5 - 1.70158),
        // about -0.088.
        return (end - start) * value * value * ((overshoot + 1) * value - overshoot) + start;
    }

    public static float easeInElastic(float start, float end, float value)
    {
        // The ends are returned directly; between them the sine term, with period 0.3, swings
        // around start with an amplitude growing toward end - start.
        if (value <= 0 || value >= 1)
            return value <= 0 ? start : end;
        const float period = 0.3f;
        float t = value - 1;
        return -(end - start) * Mathf.Pow(2, 10 * t) * Mathf.Sin((t - period / 4) * (2 * Mathf.PI) / period) + start;
    }
}
