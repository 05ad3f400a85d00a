/*
 * Fades a tk2d sprite's alpha in response to touches and raises OnButtonTap when a touch ends.
 * OnTouch only picks targetAlpha and arms the timer. Update eases currentAlpha toward that target
 * at FadeSpeed per second and, in OnTap mode, sets the target back to 1 once TapFadeTime runs out.
 */
using UnityEngine;

//
// Simple class to broadcast button events.
//
public class SylaTecButton : TouchHandler
{
	public enum AlphaFadeType { WhileTouched, OnTap };
	public AlphaFadeType FadingType;
	[Range(0f, 1f)]
	public float FadeAlpha;
	public float FadeSpeed = 100f;
	
	
	[ShowIfInt("FadingType", (int)AlphaFadeType.OnTap)]
	public float TapFadeTime = 0.25f;
	float currentAlpha;
	float targetAlpha;
	float timer;
	
	public delegate void ButtonTapEvent();
	public event ButtonTapEvent OnButtonTap;
	
	tk2dBaseSprite sprite;
	
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
		
		OnButtonTap += new ButtonTapEvent(eventOnButtonTap);
		sprite = GetComponent<tk2dBaseSprite>();
		
		targetAlpha = 1f;
		currentAlpha = 1f;
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy();
		
		OnButtonTap -= new ButtonTapEvent(eventOnButtonTap);
	}
	
	public override bool OnTouch (string whichManager, TouchObject t)
	{
		if (t.Phase == "Ended") {
			// A touch counts as a tap only if it ends within one second of starting; Start
			// subscribes an empty handler, so the event has a listener here.
			if (t.ElapsedTime <= 1f)
				OnButtonTap.Invoke();

			if (FadingType == AlphaFadeType.WhileTouched) // reset the fade.
				targetAlpha = 1f;
		}
		
		else
		{
			switch(FadingType) {
			case AlphaFadeType.OnTap:
				// OnTap starts the timed fade on the first frame of a touch only, whereas
				// WhileTouched keeps FadeAlpha every frame until Ended.
				if (t.Phase == "Began") {
					timer = TapFadeTime;
					targetAlpha = FadeAlpha;
				}			
				break;
			
			case AlphaFadeType.WhileTouched:
				targetAlpha = FadeAlpha;
				break;
			}
		}
		
		return false;
	}
	
	void Update() {
		currentAlpha = Mathf.MoveTowards(currentAlpha, targetAlpha, FadeSpeed * Time.deltaTime);
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, currentAlpha);
		
		if (timer > 0f) {
			timer -= Time.deltaTime;
			if (timer <= 0f) {
				if(FadingType == AlphaFadeType.OnTap)
					targetAlpha = 1f;
			}				
		}
	}
	
	void eventOnButtonTap() {
	}

}
