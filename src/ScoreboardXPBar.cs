/*
 * Shows the player's level and the progress through it as a clipped fill. Start reads the stored
 * XP and level from SceneManager. AddXP animates the fill toward a new total and rolls over into
 * later levels, and AddXPToOriginalInstantly jumps straight to the final state. Level bounds come
 * from the base XP and per-level increment in GeneralSettings.
 */
using UnityEngine;
using System.Collections;
public class ScoreboardXPBar : MonoBehaviour {

	//components
	public tk2dTextMesh LevelText;
	public tk2dClippedSprite Filling;

	//properties
	public float Speed = 1f;

	private float maxDimensionsX;

	private float targetPercentage = 0f;
	private float currentXP = 0f;
	private float levelMinXP = 0f;
	private float levelMaxXP = 0f;

	private int currentLevel = 0;

	private SoundPlayer soundPlayer;

	/// <summary>
	/// Fill fraction, taken as the clip width over the full width captured in Start; 0.5 shows half
	/// the sprite.
	/// </summary>
	private float percentage
	{
		get { return Filling.ClipRect.width / maxDimensionsX; }
		set { Filling.ClipRect = new Rect(Filling.ClipRect.x, Filling.ClipRect.y, maxDimensionsX * value, Filling.ClipRect.height); }
	}

	private void Start()
	{
		maxDimensionsX = Filling.ClipRect.width;

		currentXP = SceneManager.instance.CurrentXP;
		currentLevel = SceneManager.instance.CurrentLevel;

		UpdateLevelExtremeXP();

		// Fraction of the current level already earned; 175 XP in a level spanning 150 to 200
		// gives 0.5.
		targetPercentage = (currentXP - levelMinXP) / (levelMaxXP - levelMinXP);
		percentage = targetPercentage;

		UpdateLevelText();

		soundPlayer = GetComponent<SoundPlayer>();
		soundPlayer.SoundCatagory = SoundData.Catagory_Sound.CatagoryEnum.Derby;
		soundPlayer.DerbyCatagory = SoundData.Catagory_Derby.CatagoryEnum.NumbersCountingLoop;
	}

	private void Update()
	{

	}

	public IEnumerator AddXP (float xp)
	{
		currentXP += xp;

		targetPercentage = (currentXP - levelMinXP) / (levelMaxXP - levelMinXP);

		// Moves Speed fractions per second until it is within 0.01 of the target. The counting
		// loop sound starts on steps above 0.01 and stops on steps that are not positive.
		while (Mathf.Abs(targetPercentage - percentage) > 0.01f)
		{
			float oldPercentage = percentage;

			percentage = Mathf.MoveTowards(percentage, targetPercentage, Speed * Time.deltaTime);

			float step = percentage - oldPercentage;

			if (step > 0.01f && soundPlayer.IsPlaying == false)
			{
				soundPlayer.Play(true);
			}
			
			if (step <= 0.0f && soundPlayer.IsPlaying == true)
			{
				soundPlayer.StopSound();
			}

			// Overflow rolls over one level: subtracting 1 keeps the remainder, and the target is
			// taken again from the next level's XP range.
			if (percentage > 1f)
			{
				percentage--;
				currentLevel++;
				LevelText.text = currentLevel.ToString();
				UpdateLevelExtremeXP();
				targetPercentage = (currentXP - levelMinXP) / (levelMaxXP - levelMinXP);
			}

			yield return new WaitForEndOfFrame();
		}
		soundPlayer.StopSound();
	}

	public void AddXPToOriginalInstantly (float xp)
	{
		currentXP = SceneManager.instance.CurrentXP + xp;
		UpdateLevelText();
		UpdateLevelExtremeXP();

		targetPercentage = (currentXP - levelMinXP) / (levelMaxXP - levelMinXP);
		percentage = targetPercentage;
		
		soundPlayer.StopSound();
	}

	/// <summary>
	/// Level L spans BaseXP + (L−2)·increment to BaseXP + (L−1)·increment, and level 1 starts at 0.
	/// With a base of 100 and an increment of 50, level 3 covers 150 to 200.
	/// </summary>
	private void UpdateLevelExtremeXP ()
	{
		levelMaxXP = GeneralSettings.Instance.Experience.BaseXP + (currentLevel - 1) * GeneralSettings.Instance.Experience.LevelIncrement;
		if (currentLevel == 1)
		{
			levelMinXP = 0;
		}
		else
		{
			levelMinXP = GeneralSettings.Instance.Experience.BaseXP + (currentLevel - 2) * GeneralSettings.Instance.Experience.LevelIncrement;
		}
	}

	private void UpdateLevelText ()
	{
		// The level is derived from the XP total, which is why AddXPToOriginalInstantly calls this
		// before it takes the level bounds.
		currentLevel = GeneralSettings.Instance.Experience.ExperienceToLevel((int)currentXP);
		LevelText.text = currentLevel.ToString();
	}
}
