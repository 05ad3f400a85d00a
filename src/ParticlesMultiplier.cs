/*
 * Multiplies the start size, lifetime and speed of this object's ParticleSystem and of those on
 * its children by the chosen factors, for each enabled flag. Commit runs once on Start when
 * scaleOnStart is set, and from OnValidate while the Apply toggle is on. Each call multiplies the
 * current values again, so repeated calls compound the factors.
 */
using UnityEngine;

public class ParticlesMultiplier : MonoBehaviour
{
    public bool MultiplySize;
    public bool MultiplyLifeTime;
    public bool MultiplySpeed;

    [ButtonAttribute("Apply")]
    [SerializeField]
    bool applyBTN;

    [ShowIfBoolAttribute("MultiplySize", true)]
    public float SizeFactor = 1;

    [ShowIfBoolAttribute("MultiplyLifeTime", true)]
    public float LifeTimeFactor = 1;

    [ShowIfBoolAttribute("MultiplySpeed", true)]
    public float SpeedFactor = 1;

    [SerializeField]
    private bool scaleOnStart = true;

    void Start()
    {
        if (scaleOnStart)
            Commit();
    }

    void Update()
    {

    }

    void OnValidate()
    {
        if (applyBTN)
            Commit();
    }

    public void Commit()
    {
        if (particleSystem != null)
        {
            if (MultiplySize)
                particleSystem.startSize *= SizeFactor;
            if (MultiplyLifeTime)
                particleSystem.startLifetime *= LifeTimeFactor;
            if (MultiplySpeed)
                particleSystem.startSpeed *= SpeedFactor;
        }

        // GetComponentsInChildren also returns a ParticleSystem on this object itself, which is
        // skipped: it was multiplied above.
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem ps in particles)
        {
            if (ps == particleSystem)
                continue;
            if (MultiplySize)
                ps.startSize *= SizeFactor;
            if (MultiplyLifeTime)
                ps.startLifetime *= LifeTimeFactor;
            if (MultiplySpeed)
                ps.startSpeed *= SpeedFactor;
        }
    }
}
