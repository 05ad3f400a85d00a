/*
 * Animates a tk2dSprite decal over LifeTime seconds once Play is called, from Start or by other
 * code: scale and alpha are sampled from the two curves each frame, then the object is optionally
 * destroyed.
 */
using UnityEngine;

public class GroundDecal : MonoBehaviour
{
	public float LifeTime = 5;
    public AnimationCurve Scale;
    public AnimationCurve Alpha;

    [SerializeField]
    private bool playAutomatically = true;

	/// <summary>
	/// Should destroy the game object after ?
	/// </summary>
	public bool DestroyAfterAnim = true;
	public bool DetachFromParentUponPlay = true;

    private bool isPlaying;
    private tk2dSprite sprite;
    private float currentLife;

    private void Start()
    {
        sprite = GetComponent<tk2dSprite>();
        if (playAutomatically)
        {
            Play();
        }
    }

    private void Update()
    {
        if (isPlaying)
        {
            currentLife -= Time.deltaTime;
            // Runs from 0 to 1 over the lifetime, e.g. LifeTime 5 with 3 s left gives 0.4.
            float interpolant = 1 - Mathf.Clamp01(currentLife / LifeTime);
            float scaleSize = Scale.Evaluate(interpolant);
            float alpha = Alpha.Evaluate(interpolant);

            sprite.scale = Vector3.one * scaleSize;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);

            if (currentLife <= 0)
            {
                isPlaying = false;
                if (DestroyAfterAnim)
                {
                    Destroy(gameObject);
                }
            }

        }
    }

    public void Play()
    {
        isPlaying = true;
        currentLife = LifeTime;
        if (DetachFromParentUponPlay)
        {
            // Unparented so the decal stays where it was played instead of following its former
            // parent.
            transform.parent = null;
        }
    }

    private void OnValidate()
    {
        LifeTime = Mathf.Max(LifeTime, 0);
    }
}
