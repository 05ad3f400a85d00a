/*
 * Plays the end-of-match scoreboard. PlayScoreboard stores the match results, sets the win or loss
 * headline and restarts ScoreboardCoroutine. The coroutine pops out the background, then reveals
 * each nonzero stat, each set tag and finally the garage button, in a fixed order. Damage,
 * destroyed cars, the arena win and the race win each add XP to the shared ScoreboardXPBar and
 * wait for its fill to finish; coins and tags add none. Skip, reached from a background click,
 * stops the sequence, puts the full XP on the bar at once and destroys the stat objects kept in
 * the instantiated list.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class EndGameWindow : MonoBehaviour
{
	/// <summary>
	/// Stages of the reveal, listed in the same order ScoreboardCoroutine shows them.
	/// </summary>
	public enum EScoreboardAnimationState
	{
		PoppingOutWindow = 0,
		Result,
		Damage,
		Destroyed,
		Arena,
		Race,
		Coins,
		MVP,
		Untouchable,
		Garage,
		AnimationEnd,
	}

	//private
	private bool skipped;
	/// <summary>
	/// Replaced by each PlayScoreboard call, possibly with null, and invoked when the garage button
	/// is clicked.
	/// </summary>
	private WindowCallBack windowCallBackFunc;

	//local properties
	public delegate void WindowCallBack();

	//visual components
	public GameObject ShadeMask;
	public GameObject Background;
	public tk2dTextMesh ResultText;
	public GameObject StatsTemplate;
	public tk2dBaseSprite MVP_Tag;
	public tk2dBaseSprite Untouchable_Tag;
	public GameObject GarageButton;

	public ScoreboardXPBar XP_Bar;

	/// <summary>
	/// Word IDs passed to SceneManager.GetWordByID for each stat's label; all default to 1, so any
	/// left unset share one label.
	/// </summary>
	public int DamageDealt_ID = 1;
	public int CarsDestroyed_ID = 1;
	public int WinArena_ID = 1;
	public int WinRace_ID = 1;
	public int SilverCoins_ID = 1;
	public int GoldCoins_ID = 1;

	/// <summary>
	/// Timings in seconds. A stat item scales in and stays for ItemShowHideTime + ItemShowTime,
	/// then fades and waits ItemShowHideTime + PerItemDelay; with the defaults an item without XP
	/// takes 1.5 + 1.5 = 3 seconds.
	/// </summary>
	public float WindowPopoutTime = 0.8f;
	public float PreDelay;
	public float PerItemDelay = 0.5f;
	public float ItemShowTime = 0.5f;
	public float ItemShowHideTime = 1f;

	/// <summary>
	/// Copied from PlayScoreboard's arguments and read both by the coroutine and by Skip's XP
	/// total.
	/// </summary>
	private bool winner;
	private bool wonArena;
	private bool wonRace;
	private bool mvp;
	private bool untouchable;

	private float damageDealt;
	private int carsDestroyed;
	private int silvers;
	private int golds;

	/// <summary>
	/// Scene scale of the tags, captured in Start before any tween runs on them.
	/// </summary>
	private Vector3 mvpScale;
	private Vector3 untouchableScale;

	/// <summary>
	/// Stat objects cloned during the reveal; Skip stops their tweens and destroys them.
	/// </summary>
	private List<GameObject> instantiated;

	/// <summary>
	/// Set to true by PlayScoreboard and not cleared anywhere in this class.
	/// </summary>
	public bool IsPlayed {
		get;
		private set;
	}

	void Start()
	{
		mvpScale = MVP_Tag.transform.localScale;
		untouchableScale = Untouchable_Tag.transform.localScale;

		// The template stays inactive, and CreateStatsObject activates each clone it makes.
		if (StatsTemplate)
		{
			StatsTemplate.SetActive(false);
		}
		instantiated = new List<GameObject>(8);
	}

	/// <summary>
	/// Can be called while a reveal is running: StopAllCoroutines ends the old sequence before the
	/// new one starts, and skipped is reset so Skip works again for this play.
	/// </summary>
	public void PlayScoreboard(bool winner, float damageDealt, int carsDestroyed, bool wonArena, bool wonRace, int silvers, int golds, bool mvp, bool untouchable, WindowCallBack callback = null)
	{
		this.winner = winner;

		this.damageDealt = damageDealt;
		this.carsDestroyed = carsDestroyed;
		this.wonArena = wonArena;
		this.wonRace = wonRace;
		this.silvers = silvers;
		this.golds = golds;
		this.mvp = mvp;
		this.untouchable = untouchable;

		this.windowCallBackFunc = callback;
		this.skipped = false;

		if (winner)
		{
			this.ResultText.text = SceneManager.instance.GetWordByID(98);
		}
		else
		{
			this.ResultText.text = SceneManager.instance.GetWordByID(99);
		}

		// Hidden here so the coroutine can pop them out; the garage button returns only at the end
		// of the sequence or on Skip.
		this.GarageButton.SetActive(false);
		this.Background.SetActive(false);
		this.ShadeMask.SetActive(false);
		this.StopAllCoroutines();
		this.StartCoroutine(this.ScoreboardCoroutine());

		IsPlayed = true;
	}

	/// <summary>
	/// Ends the reveal at once: it applies the total XP in one step, removes the shown items and
	/// shows the garage button. The skipped flag makes only the first call of each play take effect.
	/// </summary>
	public void Skip ()
	{
		if (!skipped)
		{
			StopAllCoroutines();
			// Stopping this component's coroutines also ends an XP fill in progress, because the
			// fill was started through this component.
			XP_Bar.StopAllCoroutines();

			//Adding XP
			float finalXPsummed = 0;

			// Total XP the reveal would have added: damage times the per-damage rate, cars times
			// the per-car rate, plus the flat arena and race bonuses when won. For example, 50
			// damage at a rate of 2 and 3 cars at 10 each give 100 + 30 = 130.
			finalXPsummed += SceneManager.instance.MetaCollectablesData.Experience.XP_PerDamageDealt * damageDealt;
			finalXPsummed += SceneManager.instance.MetaCollectablesData.Experience.CarsLastHitXP * carsDestroyed;
			finalXPsummed += SceneManager.instance.MetaCollectablesData.Experience.LastCarStandingXP * (wonArena == true ? 1 : 0);
			finalXPsummed += SceneManager.instance.MetaCollectablesData.Experience.DragJumpFirstXP * (wonRace == true ? 1 : 0);

			// Added to SceneManager's stored XP rather than to the bar's running value, so XP
			// already animated before the skip is not counted twice.
			XP_Bar.AddXPToOriginalInstantly(finalXPsummed);

			MVP_Tag.gameObject.SetActive(false);
			Untouchable_Tag.gameObject.SetActive(false);

			for (int k = instantiated.Count - 1; k >= 0; k--)
			{
				GameObject g = instantiated[k];
				
				// Destroyed objects compare equal to null in Unity, so this check keeps
				// iTween.Stop off entries that are already gone.
				if (g != null)
				{
					iTween.Stop(g);
				}

				GameObject.Destroy(g);
			}
			instantiated.Clear();

			GarageButton.SetActive(true);
		}
		// Set even when already true, so every later call does nothing until PlayScoreboard resets
		// the flag.
		skipped = true;
	}

	IEnumerator ScoreboardCoroutine()
	{
		SoundPlayer sp = null;

		// PreDelay defaults to 0, so unless it is set the window appears after one frame.
		yield return new WaitForSeconds(PreDelay);

		this.ShadeMask.SetActive(true);
		this.Background.SetActive(true);
		sp = Background.GetComponent<SoundPlayer>();
		sp.Play(true);
		// Grows the background from zero to its scene scale; the following wait covers the pop-out
		// plus one item gap.
		iTween.ScaleFrom(this.Background, Vector3.zero, this.WindowPopoutTime);

		yield return new WaitForSeconds(this.WindowPopoutTime + this.PerItemDelay);

		// These locals are shared by every block. Each fade callback captures the textMesh
		// variable itself, not its current value, so each fade has to end before the next block
		// reassigns it. The ItemShowHideTime + PerItemDelay wait after each fade keeps that order.
		GameObject inst = null;
		tk2dTextMesh textMesh = null;
		string lhs = string.Empty;
		string mhs = string.Empty;
		string rhs = string.Empty;

		//Show damage dealt
		if (damageDealt > 0)
		{
			//residing strings
			lhs = SceneManager.instance.GetWordByID(this.DamageDealt_ID);
			mhs = "  ";
			// The display truncates damage to whole units, so 12.9 shows as 12, while the XP below
			// uses the unrounded value.
			rhs = ((int)damageDealt).ToString();

			inst = this.CreateStatsObject(GameTools.FlipIfArabic(lhs, mhs, rhs));
			instantiated.Add(inst);

			textMesh = inst.GetComponent<tk2dTextMesh>();
			sp = inst.GetComponent<SoundPlayer>();
			sp.Play(true);

			// The item starts at five times its template size and shrinks back to it.
			iTween.ScaleFrom(inst, Vector3.one * 5f, ItemShowHideTime);
			yield return new WaitForSeconds(ItemShowHideTime + this.ItemShowTime);

			// Yielding on the nested coroutine holds the sequence until the XP bar reaches its new
			// fill.
			yield return StartCoroutine(XP_Bar.AddXP(SceneManager.instance.MetaCollectablesData.Experience.XP_PerDamageDealt * damageDealt));

			// Fades the text's alpha from 1 to 0. The faded object is not destroyed here; only
			// Skip removes it.
			iTween.ValueTo(inst, iTween.Hash("from", 1, "to", 0, "time", ItemShowHideTime, "onupdate", new Action<object>((object newX) =>
			{
				textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, (float)newX);
			})));

			yield return new WaitForSeconds(this.ItemShowHideTime + this.PerItemDelay);
		}

		//Show cars destroyed
		if (carsDestroyed > 0)
		{
			//residing strings
			lhs = SceneManager.instance.GetWordByID(this.CarsDestroyed_ID);
			mhs = "  ";
			rhs = carsDestroyed.ToString();

			inst = this.CreateStatsObject(GameTools.FlipIfArabic(lhs, mhs, rhs));
			instantiated.Add(inst);

			textMesh = inst.GetComponent<tk2dTextMesh>();
			sp = inst.GetComponent<SoundPlayer>();
			sp.Play(true);

			iTween.ScaleFrom(inst, Vector3.one * 5f, ItemShowHideTime);
			yield return new WaitForSeconds(ItemShowHideTime + this.ItemShowTime);

			// XP is cars times CarsLastHitXP, matching the term Skip uses.
			yield return StartCoroutine(XP_Bar.AddXP(SceneManager.instance.MetaCollectablesData.Experience.CarsLastHitXP * carsDestroyed));

			iTween.ValueTo(inst, iTween.Hash("from", 1, "to", 0, "time", ItemShowHideTime, "onupdate", new Action<object>((object newX) =>
			{
				textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, (float)newX);
			})));

			yield return new WaitForSeconds(this.ItemShowHideTime + this.PerItemDelay);
		}
			
		//Show won arena
		if (wonArena)
		{
			// Win items show only a label with no number, so the text skips FlipIfArabic.
			inst = this.CreateStatsObject(SceneManager.instance.GetWordByID(this.WinArena_ID));
			instantiated.Add(inst);

			textMesh = inst.GetComponent<tk2dTextMesh>();
			sp = inst.GetComponent<SoundPlayer>();
			sp.Play(true);

			iTween.ScaleFrom(inst, Vector3.one * 5f, ItemShowHideTime);
			yield return new WaitForSeconds(ItemShowHideTime + this.ItemShowTime);

			// An arena win gives the flat LastCarStandingXP, without any multiplier.
			yield return StartCoroutine(XP_Bar.AddXP(SceneManager.instance.MetaCollectablesData.Experience.LastCarStandingXP));

			iTween.ValueTo(inst, iTween.Hash("from", 1, "to", 0, "time", ItemShowHideTime, "onupdate", new Action<object>((object newX) =>
			{
				textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, (float)newX);
			})));

			yield return new WaitForSeconds(this.ItemShowHideTime + this.PerItemDelay);
		}

		//Show won race
		if (wonRace)
		{
			inst = this.CreateStatsObject(SceneManager.instance.GetWordByID(this.WinRace_ID));
			instantiated.Add(inst);

			textMesh = inst.GetComponent<tk2dTextMesh>();
			sp = inst.GetComponent<SoundPlayer>();
			sp.Play(true);

			iTween.ScaleFrom(inst, Vector3.one * 5f, ItemShowHideTime);
			yield return new WaitForSeconds(ItemShowHideTime + this.ItemShowTime);

			yield return StartCoroutine(XP_Bar.AddXP(SceneManager.instance.MetaCollectablesData.Experience.DragJumpFirstXP));

			iTween.ValueTo(inst, iTween.Hash("from", 1, "to", 0, "time", ItemShowHideTime, "onupdate", new Action<object>((object newX) =>
			{
				textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, (float)newX);
			})));

			yield return new WaitForSeconds(this.ItemShowHideTime + this.PerItemDelay);
		}

		//Show silver coins
		if (silvers > 0)
		{
			//residing strings
			lhs = SceneManager.instance.GetWordByID(this.SilverCoins_ID);
			mhs = "  ";
			// Coin counts show with a plus sign, such as +25, and add no XP.
			rhs = "+" + silvers.ToString();

			inst = this.CreateStatsObject(GameTools.FlipIfArabic(lhs, mhs, rhs));
			instantiated.Add(inst);

			textMesh = inst.GetComponent<tk2dTextMesh>();
			sp = inst.GetComponent<SoundPlayer>();
			sp.Play(true);

			iTween.ScaleFrom(inst, Vector3.one * 5f, ItemShowHideTime);
			yield return new WaitForSeconds(ItemShowHideTime + this.ItemShowTime);

			iTween.ValueTo(inst, iTween.Hash("from", 1, "to", 0, "time", ItemShowHideTime, "onupdate", new Action<object>((object newX) =>
			{
				textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, (float)newX);
			})));

			yield return new WaitForSeconds(this.ItemShowHideTime + this.PerItemDelay);
		}

		//Show gold coins
		if (golds > 0)
		{
			//residing strings
			lhs = SceneManager.instance.GetWordByID(this.GoldCoins_ID);
			mhs = "  ";
			rhs = "+" + golds.ToString();

			inst = this.CreateStatsObject(GameTools.FlipIfArabic(lhs, mhs, rhs));
			instantiated.Add(inst);

			textMesh = inst.GetComponent<tk2dTextMesh>();
			sp = inst.GetComponent<SoundPlayer>();
			sp.Play(true);

			iTween.ScaleFrom(inst, Vector3.one * 5f, ItemShowHideTime);
			yield return new WaitForSeconds(ItemShowHideTime + this.ItemShowTime);

			iTween.ValueTo(inst, iTween.Hash("from", 1, "to", 0, "time", ItemShowHideTime, "onupdate", new Action<object>((object newX) =>
			{
				textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, (float)newX);
			})));

			yield return new WaitForSeconds(this.ItemShowHideTime + this.PerItemDelay);
		}

		//Show mvp tag
		if (mvp)
		{
			MVP_Tag.gameObject.SetActive(true);
			// Alpha is reset to 1 because a previous play's fade leaves the tag transparent.
			MVP_Tag.color = new Color(MVP_Tag.color.r, MVP_Tag.color.g, MVP_Tag.color.b, 1);

			sp = MVP_Tag.GetComponent<SoundPlayer>();
			sp.Play(true);

			iTween.ScaleFrom(MVP_Tag.gameObject, Vector3.one * 5f, ItemShowHideTime);
			yield return new WaitForSeconds(ItemShowHideTime + ItemShowTime);

			iTween.ValueTo(MVP_Tag.gameObject, iTween.Hash("from", 1, "to", 0, "time", ItemShowHideTime, "onupdate", new Action<object>((object newX) =>
			{
				MVP_Tag.color = new Color(MVP_Tag.color.r, MVP_Tag.color.g, MVP_Tag.color.b, (float)newX);
			})));

			yield return new WaitForSeconds(ItemShowHideTime + PerItemDelay);
		}

		//Untouchable Tag
		if (untouchable)
		{
			Untouchable_Tag.gameObject.SetActive(true);
			Untouchable_Tag.color = new Color(Untouchable_Tag.color.r, Untouchable_Tag.color.g, Untouchable_Tag.color.b, 1);

			sp = Untouchable_Tag.GetComponent<SoundPlayer>();
			sp.Play(true);

			iTween.ScaleFrom(Untouchable_Tag.gameObject, Vector3.one * 5f, ItemShowHideTime);
			yield return new WaitForSeconds(ItemShowHideTime + ItemShowTime);

			iTween.ValueTo(Untouchable_Tag.gameObject, iTween.Hash("from", 1, "to", 0, "time", ItemShowHideTime, "onupdate", new Action<object>((object newX) =>
			{
				Untouchable_Tag.color = new Color(Untouchable_Tag.color.r, Untouchable_Tag.color.g, Untouchable_Tag.color.b, (float)newX);
			})));

			yield return new WaitForSeconds(ItemShowHideTime + PerItemDelay);
		}

		//Show garage button
		GarageButton.SetActive(true);
		sp = GarageButton.GetComponent<SoundPlayer>();
		sp.Play(true);
		iTween.ScaleFrom(GarageButton, Vector3.one * 5f, ItemShowHideTime);
	}

	/// <summary>
	/// Clones the inactive template, activates the clone and places it under the same parent at the
	/// template's world position and rotation.
	/// </summary>
	private GameObject CreateStatsObject(string text)
	{
		GameObject inst = null;
		tk2dTextMesh textMesh = null;
		inst = (GameObject)GameObject.Instantiate(this.StatsTemplate);
		inst.SetActive(true);
		inst.transform.parent = this.StatsTemplate.transform.parent;
		inst.transform.position = this.StatsTemplate.transform.position;
		inst.transform.rotation = this.StatsTemplate.transform.rotation;
		textMesh = inst.GetComponent<tk2dTextMesh>();
		textMesh.text = text;
		return inst;
	}

	private void AddXP (int xp)
	{

	}

	private void OnBackgroundClick()
	{
		// A click on the background skips the reveal.
		Skip();
	}

	private void OnGarageButtonClick (tk2dUIItem uiItem)
	{
		SoundPlayer sp = uiItem.GetComponent<SoundPlayer>();

		// The callback set by PlayScoreboard may be null, so it runs only when present.
		if (windowCallBackFunc != null)
		{
			windowCallBackFunc();
		}

		if (sp != null)
		{
			sp.SoundCatagory = SoundData.Catagory_Sound.CatagoryEnum.EssentialSFX;
			sp.EssentialSFXCatagory = SoundData.Catagory_EssentialSFX.CatagoryEnum.SingleTap;
			sp.Play(true);
		}
	}

	void OnFinishShowingScoreBoard()
	{
	}
}
