/*
 * Shows an integer bonus total as text beside an icon sprite and animates each change. AddBonus
 * and SetBonus move the target total in newValue; when animated, the icon snaps to its rest scale
 * and grows to 1 while the text counts up from currentValue to the target. When the count tween
 * completes, ScaleDownAnimation commits currentValue and shrinks the icon back. Calls with
 * noAnimation write the text and currentValue at once. Start fetches both components, so it must
 * run before any of these calls.
 */
using UnityEngine;

public class BonusUIManager : MonoBehaviour
{
	#region inspector vars

	/// <summary>
	/// OnValidate clamps this to zero or more.
	/// </summary>
	public float Time		= 0.25f;		// Time of one tween fase (ex: scale  outbouns and tack 0.25 sec, outbounce for 0.25 sec)
	#endregion


	#region private
	private tk2dBaseSprite BonusSprite;
	private tk2dTextMesh BonusCount;

	/// <summary>
	/// newValue is the target total. currentValue is the total the counter last settled on and is
	/// the start of the next count, so the two differ while a count tween runs.
	/// </summary>
	private int newValue			= 0;
	private int currentValue		= 0;

	/// <summary>
	/// Rest scale of the icon: the pop tween grows from it to 1, and the scale-down tween returns
	/// to it.
	/// </summary>
	private float InitialBonusSpriteScale = 0.6f;
	#endregion


	void Start()
	{	
		BonusSprite = GetComponent<tk2dBaseSprite>();
		BonusCount = GetComponentInChildren<tk2dTextMesh>();
	}

	void OnValidate()
	{
		Time = Mathf.Max(Time, 0);
	}

	public void AddBonus(int value, bool noAnimation = false)
	{
		// The amount is added to the target, not to the shown number. From 10, calls of 5 and then
		// 3 give a target of 18 even if the first count has not finished.
		newValue += value;
		if(!noAnimation)
		{
			// Snaps the icon to its rest scale so each pop starts from the same size, even if an
			// earlier tween left it partway.
			ResetBonusAnimation();
			
			// The count starts from currentValue, which changes only when a count completes. A
			// second call in the middle of a count therefore runs from the last settled total, for
			// example 10 to 18.
			TextCounter(newValue);
			PlayBonusAnimation();
		}
		else
		{
			BonusCount.text = newValue.ToString();
			currentValue = newValue;
		}
	}

	public void SetBonus(int newValue, bool noAnimation = false)
	{
		// The parameter hides the field, so the field needs this.
		this.newValue = newValue;
		if(noAnimation)
		{
			BonusCount.text = newValue.ToString();
			currentValue = newValue;
		}
		else
		{
			ResetBonusAnimation();
			
			TextCounter(newValue);
			PlayBonusAnimation();
		}
	}

	public void HideText()
	{
		BonusCount.text = string.Empty;
	}

	/// <summary>
	/// Receives the value from both scale tweens and applies it on all three axes.
	/// </summary>
	void BonusIconScaleUpdate(float value)
	{
		BonusSprite.scale = new Vector3(value, value, value);
	}

	void ResetBonusAnimation()
	{
		BonusSprite.scale = new Vector3(InitialBonusSpriteScale,InitialBonusSpriteScale,InitialBonusSpriteScale);
	}

	void PlayBonusAnimation()
	{
		iTween.ValueTo(BonusSprite.gameObject, iTween.Hash("from", InitialBonusSpriteScale,
		                                                   "to", 1,
		                                                   "time", Time,
		                                                   "easetype", iTween.EaseType.linear,
		                                                   "onupdate", "BonusIconScaleUpdate",
		                                                   "onupdatetarget", gameObject));
	}

	void ScaleDownAnimation()
	{
		// The count has finished, so the target becomes the settled total.
		currentValue = newValue;

		iTween.ValueTo(BonusSprite.gameObject, iTween.Hash("from", 1,
		                                                   "to", InitialBonusSpriteScale,
		                                                   "time", Time,
		                                                   "easetype", iTween.EaseType.linear,
		                                                   "onupdate", "BonusIconScaleUpdate",
		                                                   "onupdatetarget", gameObject));
	}

	void TextCounter(int value)
	{
		// The tween is attached to the text object, but its callbacks go to this gameObject, where
		// TextCounterUpdate and ScaleDownAnimation are defined.
		iTween.ValueTo(BonusCount.gameObject, iTween.Hash("from", currentValue,
		                                                   "to", value,
		                                                   "time", Time,
		                                                   "easetype", iTween.EaseType.linear,
		                                                   "onupdate", "TextCounterUpdate",
		                                                   "onupdatetarget", gameObject,
		                                                   "oncomplete", "ScaleDownAnimation",
		                                                   "oncompletetarget", gameObject));
	}

	void TextCounterUpdate(float value)
	{
		// Truncates the tweened float, so a 10 to 18 count shows each integer it passes.
		BonusCount.text = ((int)value).ToString();
	}

	void Update()
	{

	}
}
