/*
 * Drives one animated line of a results screen. Show initializes the item, fades and/or scales it
 * in, and then OnShow counts the attached text up to whatever was gathered with AddToPocket. Each
 * frame, Update eases both the counter and the alpha of the item's own sprite or text with
 * SmoothDamp. Skip jumps everything to its end state and marks the item so that later counts are
 * written at once; Hide deactivates the item and clears its shown flag.
 */
using UnityEngine;
using System;

public class EndGameWindowItem : MonoBehaviour 
{

	[SerializeField]
	private tk2dTextMesh textMesh;

	/// <summary>
	/// Inspector toggle: while it is true, every validation finds textMesh again among this
	/// object's children.
	/// </summary>
	[SerializeField]
	[Button("Find TextMesh")]
	private bool findButton = false;

	[SerializeField]
	private bool useNumberCounter = true;

	[SerializeField]
	private float startingNumber;

	/// <summary>
	/// Counter state: Update moves currentNumber toward targetNumber and keeps countingVel between
	/// frames.
	/// </summary>
	private float currentNumber = 0.0f;
	private float targetNumber = 0.0f;
	private bool isCounting = false;
	
	[Range(0f, 3f)]
	[SerializeField]
	private float smoothTime = 1.0f;
	private float countingVel = 0.0f;

	/// <summary>
	/// Amount gathered before the item is shown; OnShow counts to it and then empties it.
	/// </summary>
	private float pocket = 0.0f;

	/// <summary>
	/// Scale the item ends at, applied by Skip. Initialize sets it to the current scale, and a
	/// ScaleTo replaces it.
	/// </summary>
	private Vector3 targetScale = Vector3.one;
	
	/// <summary>
	/// Update eases alpha with a smoothing time of one tenth of the last Show duration, so a 1 s
	/// show gives 0.1 s.
	/// </summary>
	private float targetAlpha = 0.0f;
	private float currentAlpha = 0.0f;
	private float alphaVel = 0.0f;
	private float tweenDuration = 0.0f;

	private tk2dBaseSprite sprite;
	private tk2dTextMesh selfTextMesh;

	private bool skipped = false;
	private bool shown = false;

	private string title = string.Empty;

	private SoundPlayer soundPlayer;
	private SoundPlayer counterSoundPlayer;

	void Initialize()
	{
		if (textMesh != null)
		{
			// With no title, the child text stays hidden until CountTo activates it.
			if (title != string.Empty)
			{
				textMesh.text = title;
			}
			else
			{
				textMesh.gameObject.SetActive(false);
			}
		}

		sprite = GetComponent<tk2dBaseSprite>();
		selfTextMesh = GetComponent<tk2dTextMesh>();

		if (useNumberCounter == true)
		{
			// Counter items start on startingNumber rounded, so 2.6 shows as 3.
			currentNumber = startingNumber;
			int displayValue = Mathf.RoundToInt(currentNumber);
			textMesh.text = displayValue.ToString();
			counterSoundPlayer = textMesh.GetComponent<SoundPlayer>();
		}
		targetScale = transform.localScale;
		soundPlayer = GetComponent<SoundPlayer>();
	}

	void OnValidate()
	{
		if (findButton == true)
		{
			textMesh = GetComponentInChildren<tk2dTextMesh>();
		}
	}

	void Update()
	{
		if (useNumberCounter == true && isCounting == true)
		{
			currentNumber = Mathf.SmoothDamp(currentNumber, targetNumber, ref countingVel, smoothTime);
			
			int displayValue = Mathf.RoundToInt(currentNumber);
			textMesh.text = displayValue.ToString();

			// Counting stops once the rounded display equals the truncated target. A target of
			// 10.7 therefore stops as soon as the display rounds to 10.
			if (displayValue == (int)targetNumber)
			{
				isCounting = false;
				if (counterSoundPlayer != null)
				{
					counterSoundPlayer.StopSound();
				}
			}
		}

		currentAlpha = Mathf.SmoothDamp(currentAlpha, targetAlpha, ref alphaVel, tweenDuration * 0.1f);
		if (sprite != null)
		{
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, currentAlpha);
		}
		if (selfTextMesh != null)
		{
			selfTextMesh.color = new Color(selfTextMesh.color.r, selfTextMesh.color.g, selfTextMesh.color.b, currentAlpha);
		}
	}

	public void CountTo(float number)
	{
		textMesh.gameObject.SetActive(true);
		
		targetNumber = number;

		// After Skip, the final value is written at once, truncated, instead of being animated.
		if (skipped == false)
		{
			isCounting = true;
		}
		else
		{
			textMesh.text = ((int)targetNumber).ToString();
		}
	}

	public void AddToPocket(float quantity)
	{
		pocket += quantity;
	}

	public void SetTitle(string title)
	{
		this.title = title;
	}

	public void Show(bool fade, bool scaleTo, bool scaleFrom, float duration, float fadeValue, float scaleValue, iTween.EaseType easeType = iTween.EaseType.linear)
	{
		Initialize();
		
		tweenDuration = duration;
		
		gameObject.SetActive(true);

		if (fade == true)
		{
			// With fading, OnShow is scheduled at 80% of the duration. Without it, the scale
			// tween's completion calls OnShow, so an item with neither fade nor scaling reaches
			// OnShow only through Skip.
			Invoke("OnShow", duration * 0.8f);
			
			targetAlpha = fadeValue;
			currentAlpha = 0.0f;

			if (sprite != null)
			{
				sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, currentAlpha);
			}
			if (selfTextMesh != null)
			{
				selfTextMesh.color = new Color(selfTextMesh.color.r, selfTextMesh.color.g, selfTextMesh.color.b, currentAlpha);
			}
		}
		else
		{
			targetAlpha = 1.0f;
			currentAlpha = 1.0f;
		}
		if (scaleTo == true)
		{
			if (fade == false)
			{
				iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * scaleValue, "time", duration, "easetype", easeType, "oncomplete", "OnShow"));
			}
			else
			{
				iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * scaleValue, "time", duration, "easetype", easeType));
			}
			// Only ScaleTo records a new end scale; ScaleFrom animates back to the current scale,
			// which targetScale already holds.
			targetScale = Vector3.one * scaleValue;
		}
		if (scaleFrom == true)
		{
			if (fade == false)
			{
				iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.one * scaleValue, "time", duration, "easetype", easeType, "oncomplete", "OnShow"));
			}
			else
			{
				iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.one * scaleValue, "time", duration, "easetype", easeType));
			}
		}
		if (soundPlayer != null)
		{
			soundPlayer.Play(true);
		}
	}

	public void Hide()
	{
		iTween.Stop(gameObject);
		gameObject.SetActive(false);
		OnHide();
	}

	public void Skip()
	{
		iTween.Stop(gameObject);
		CancelInvoke("OnShow");
		currentAlpha = targetAlpha;
		transform.localScale = targetScale;
		currentNumber = targetNumber;
		countingVel = 0;
		skipped = true;
		// The shown flag makes OnShow count the pocket only once, and because skipped is already
		// set, that count is written immediately.
		if (shown == false)
		{
			OnShow();
		}
		if (soundPlayer != null)
		{
			soundPlayer.StopSound();
		}
		if (counterSoundPlayer)
		{
			counterSoundPlayer.StopSound();
		}
	}

	private void OnShow()
	{
		if (useNumberCounter == true)
		{
			CountTo(pocket);
			// The counting sound starts only for a positive pocket, and Update stops it when the
			// display reaches the target.
			if (counterSoundPlayer != null && pocket > 0)
			{
				counterSoundPlayer.Play(false);
			}
			pocket = 0;
		}
		shown = true;
	}

	private void OnHide()
	{
		shown = false;
	}
}
