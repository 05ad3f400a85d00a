/*
 * Acts as an on-screen paddle that sets IsPressed from touches, and optionally from a keyboard
 * key, and fades its tk2d sprite while pressed. In WhileTouched mode the sprite stays at FadeAlpha
 * until release. In OnTap mode only the first tick of a press fades it, and the timer in Update
 * brings it back after TapFadeTime.
 */
using UnityEngine;

public class CarPaddles : TouchHandler
{
	public enum AlphaFadeType { WhileTouched, OnTap }
	public AlphaFadeType FadingType;
	[Range(0f, 1f)]
	public float FadeAlpha;
	public float FadeSpeed = 100f;
	[ShowIfInt("FadingType", (int)AlphaFadeType.OnTap)]
	public float TapFadeTime = 0.25f;

	[ShowIfBool("alsoUseKeyboard", true)]
	[SerializeField]
	private KeyCode key = KeyCode.W;

	public bool IsPressed { get; private set; }
	[SerializeField]
	private bool alsoUseKeyboard;
	private float currentAlpha;
	private float targetAlpha;
	private float timer;

	private tk2dBaseSprite sprite;

	protected override void Start()
	{
		base.Start();
		targetAlpha = 1;
		currentAlpha = 1;
		sprite = GetComponent<tk2dBaseSprite>();
	}

	/// <summary>
	/// firstTick marks a touch that just began or a key that just went down. Later ticks only keep
	/// IsPressed true.
	/// </summary>
	private void Press(bool firstTick = false)
	{
		IsPressed = true;
		switch (FadingType)
		{
			case AlphaFadeType.OnTap:
				if (firstTick)
				{
					// OnTap fades only on the first tick. Update restores full alpha after TapFadeTime,
					// even if the press is still held.
					timer = TapFadeTime;
					targetAlpha = FadeAlpha;
				}
				break;
			case AlphaFadeType.WhileTouched:
				targetAlpha = FadeAlpha;
				break;
		}
	}

	private void Unpress()
	{
		IsPressed = false;
		if (FadingType == AlphaFadeType.WhileTouched)
		{
			targetAlpha = 1;
		}
	}

	public override bool OnTouch(string whichManager, TouchObject t)
	{
		if(t.Phase == "Ended")
		{
			Unpress();
		} else
		{
			if (t.Phase == "Began") { Press(true); }
			else { Press(false); }
			// The touch is claimed while it lasts, and an ended touch returns false.
			return true;
		}
		return false;
	}

	private void Update()
	{
		if (alsoUseKeyboard)
		{
		if (GameInfo.GetKey(key))
			{
				if (GameInfo.GetKeyDown(key)) { Press(true); }
				else { Press(false); }
			}
			else if (GameInfo.GetKeyUp(key)) { Unpress(); }
		}

		// With the default FadeSpeed of 100 per second, the step at 60 frames per second is about
		// 1.7, larger than the whole 0 to 1 range, so the alpha jumps in a single frame.
		currentAlpha = Mathf.MoveTowards(currentAlpha, targetAlpha, FadeSpeed * Time.deltaTime);
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, currentAlpha);

		if (timer > 0f)
		{
			timer -= Time.deltaTime;
			if (timer <= 0f)
			{
				if (FadingType == AlphaFadeType.OnTap)
				{
					targetAlpha = 1;
				}
			}
		}
	}
}
