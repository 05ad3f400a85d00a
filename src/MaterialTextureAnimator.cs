/*
 * Animates a material's main texture as a flip-book, stepping through AnimationTextures at
 * AnimationSpeed frames per second. Positive speeds play forward and negative speeds play
 * backward, wrapping at either end. CurrentIndex clamps every assignment into the array's bounds.
 * The findMaterial inspector toggle makes OnValidate call FindFirstMaterial, which fills
 * AffectedMaterial from this object's or a child's renderer.
 */
using UnityEngine;

public class MaterialTextureAnimator : MonoBehaviour {

    [ButtonAttribute]
    [SerializeField]
    private bool findMaterial;

    public bool Animate=true;
    public Material AffectedMaterial;
    public Texture[] AnimationTextures;
    public float AnimationSpeed=2;

    private int currentIndex=0;
    private float timeout;
    
    /// <summary>
    /// Out-of-range values are clamped, for example 7 becomes 4 with five textures, and any value
    /// becomes 0 when there are no textures.
    /// </summary>
    public int CurrentIndex
    {
        get
        {
            return currentIndex;
        }
        set
        {
            if (AnimationTextures != null && AnimationTextures.Length > 0)
            {
                currentIndex = Mathf.Clamp(value, 0, AnimationTextures.Length - 1);
            }
            else
            {
                currentIndex = 0;
            }
        }
    }

	void Start () 
    {
        timeout = 1.0f / getAnimationSpeed();
        if (AnimationTextures != null && AnimationTextures.Length > 0)
        {
            AffectedMaterial.mainTexture = AnimationTextures[CurrentIndex];
        }
	}
    void OnValidate()
    { 
        if(findMaterial)
            FindFirstMaterial();
    }
	void Update () 
    {
        if (Animate && AnimationTextures != null && AnimationTextures.Length > 0)
        {
            // A speed of 2 gives a 0.5 s interval; when it expires, the timeout restarts at the
            // full interval and any overshoot is dropped.
            timeout -= Time.deltaTime;
            if (timeout < 0)
            {
                timeout = 1.0f/getAnimationSpeed();
                if (AnimationSpeed >= 0)
                {
                    if (CurrentIndex + 1 >= AnimationTextures.Length)
                    {
                        CurrentIndex = 0;
                    }
                    else
                    {
                        CurrentIndex++;
                    }
                }
                else
                {
                    if (AnimationSpeed < 0)
                    {
                        if (CurrentIndex - 1 < 0)
                        {
                            CurrentIndex = AnimationTextures.Length - 1;
                        }
                        else
                        {
                            CurrentIndex--;
                        }
                    }
                }
                // Shows the new frame on the shared material object itself, so every renderer
                // using AffectedMaterial changes with it.
                AffectedMaterial.mainTexture = AnimationTextures[CurrentIndex];
            }
        }
	}

    public void FindFirstMaterial()
    { 
        Renderer r=GetComponent<Renderer>();
        if (r == null || (Application.isPlaying && r.material == null) || (!Application.isPlaying && r.sharedMaterial == null))
        {
            r = GetComponentInChildren<Renderer>();
        }
        if (r != null)
        { 
            // In edit mode sharedMaterial is used, because reading material outside play mode
            // would create a material instance.
            if(Application.isPlaying)
                AffectedMaterial = r.material;
            else
                AffectedMaterial = r.sharedMaterial;
        }
    }

    /// <summary>
    /// Unity's editor also calls a method named Reset when the component is added or reset.
    /// </summary>
    public void Reset()
    {
        CurrentIndex = 0;
        timeout = 1.0f / getAnimationSpeed();;
    }

    /// <summary>
    /// A zero speed returns float.Epsilon, so 1/Epsilon overflows to infinity; the timeout then
    /// never drops below 0 and the frame stays put, with no division by zero.
    /// </summary>
    float getAnimationSpeed()
    {
        if (AnimationSpeed == 0)
            return float.Epsilon;
        return Mathf.Abs(AnimationSpeed);
    }
}
