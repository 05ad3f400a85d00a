/*
 * Shows the player's silver total as a number that counts smoothly toward each new value, with
 * feedback for gains and losses. Awake caches the text mesh, button, sound player and parent scale
 * and shows the current total; OnEnable subscribes to the silver change delegate and OnDisable
 * unsubscribes. onCoinsChange sets the target, scales the parent up on gains or spawns a floating
 * delta label otherwise, and plays a cash sound. Update counts currentValue toward the target and,
 * once counting stops, scales the parent back down.
 */
using UnityEngine;

public class CoinGUI : MonoBehaviour 
{
    [Range(0,3)]
    public float SmoothTime = 1f;
	
	private tk2dTextMesh textMesh;
	/// <summary>
	/// Fractional displayed value, with vel as its SmoothDamp velocity.
	/// </summary>
	private float currentValue;
	private float targetValue;
	private float vel;
	private tk2dUIItem CoinButton;
	
	[SerializeField]
	private GameObject FloatingTextPrefab;
	
	[SerializeField]
	private FloatingText.ValueByTime[] alpha;
	
	[SerializeField]
	private float lifeSpan = 1f;
	
	[SerializeField]
	private Vector3 velocity;
	
	[SerializeField]
	private Vector2 spawnOffset;

    private SoundPlayer soundPlayer;
    private Transform parent;
	
	public float GainAnimationScale =3;	
    [Range(0,2)]
	public float GainAnimationTime = 0.75f;
	/// <summary>
	/// Baseline scale restored after each gain pulse.
	/// </summary>
	private Vector3 originalScale;
	
	private bool isCounting;
	private bool isAnimatedUp;
    // Use this for initialization
    void Awake()
    {
		textMesh = (tk2dTextMesh)base.GetComponentInChildren(typeof(tk2dTextMesh));
        CoinButton = GetComponent<tk2dUIItem>();
        CoinButton.OnClick += CoinButton_OnClick;

        // Starting equal to the total avoids counting up from zero on first display.
        currentValue = MetaGame.instance.Silvers;
        targetValue = currentValue;
        textMesh.text = ((int)currentValue).ToString();

        soundPlayer = GetComponent<SoundPlayer>();
        parent = transform.parent;
        originalScale = parent.localScale;
		
    }

    void CoinButton_OnClick()
    {

        if (CommonUISoundEffects.instance != null)
            CommonUISoundEffects.instance.PlaySound(CommonUISoundEffects.UISounds.Tap);

    }


    void OnEnable()
    {
        MetaGame.instance.Delegate_SilverChange += onCoinsChange;
        // Picks up changes made while disabled; the display then counts to them.
        targetValue = MetaGame.instance.Silvers;
    }

    void OnDisable()
    {
        MetaGame.instance.Delegate_SilverChange -= onCoinsChange;
    }

    void Update()
    {
        if (GameInfo.GetKey(KeyCode.A))
        {
            MetaGame.instance.Silvers += 100;
        }
        if (GameInfo.GetKey(KeyCode.S))
        {
            MetaGame.instance.Silvers -= 100;
        }

        
        // The 0.1 threshold ends SmoothDamp's endless approach; the text shows the rounded value,
        // so 499.95 displays as 500.
        if(Mathf.Abs(currentValue - targetValue)>.1f)
        {
			isCounting = true;
            
			currentValue = Mathf.SmoothDamp(currentValue, targetValue, ref vel, SmoothTime);
            textMesh.text = Mathf.RoundToInt(currentValue).ToString();
        }
		else
		{
			isCounting = false;
		}
		// The parent shrinks back only after counting finishes.
		if(isAnimatedUp && !isCounting)
		{
			AnimateParent(false);
		}
    }
    void onCoinsChange(int oldVal, int newVal)
    {
		targetValue = newVal;
        if (newVal > oldVal)
        {
			AnimateParent();
		}
		else
		{
			// Runs whenever newVal is not greater, including an unchanged value.
			if(FloatingTextPrefab!=null)
			{
				GameObject go = (GameObject)Instantiate(FloatingTextPrefab,transform.position,Quaternion.identity);
				go.transform.parent = transform;
				go.transform.Translate(spawnOffset,Space.Self);
				FloatingText floatingText = go.GetComponent<FloatingText>();
				if(floatingText != null)
				{
                    // Example: 500 to 400 shows "-100".
                    int val = newVal - oldVal;
                    string myText = val.ToString();
                    if (val > 0)
                    {
                        myText = "+"+myText;
                    }
					var textMeshSpawn = go.GetComponent<tk2dTextMesh>();
                    textMeshSpawn.text = myText;
					
					// The floating label takes the counter's own colours.
					floatingText.SetColor(textMesh.color,textMesh.color2);
					floatingText.StartFloating(lifeSpan,alpha,velocity);
				}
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
	/// Stops any running tween on the parent first so pulses do not fight. Up resets to
	/// originalScale and tweens to GainAnimationScale times it; down tweens back; each takes half
	/// of GainAnimationTime. Example: scale 1, factor 3, time 0.75 grows to 3 over 0.375 seconds.
	/// </summary>
	private void AnimateParent(bool up = true)
    {
		iTween.Stop(parent.gameObject);
	    if(up)
		{
			isAnimatedUp = true;
			parent.localScale = originalScale;
			iTween.ScaleTo(parent.gameObject,iTween.Hash("time",GainAnimationTime*0.5f,"scale",originalScale*GainAnimationScale));
		}
		else
		{
			isAnimatedUp = false;
			iTween.ScaleTo(parent.gameObject,iTween.Hash("time",GainAnimationTime*0.5f,"scale",originalScale));
		}
	}
	
	/// <summary>
	/// Marks the floating text spawn point in the editor.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		var spawnOffsetLocation = transform.position + transform.TransformDirection(spawnOffset);
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(spawnOffsetLocation,0.03f);
	}
}
