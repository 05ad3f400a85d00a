/*
 * Shows the end-of-race coin reward. ShowWindow looks up the player's rank in RanksReword and
 * flies the scene's rank display to a local anchor while ExtraCoinsText counts up to that rank's
 * coins. It then credits the coins through SceneManager and later shrinks and hides the rank and
 * the first-place icon. Rewords is the per-rank reward entry set in the inspector.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Rewords
{
	public int Coins;
	public string RankSpriteName;

	/// <summary>
	/// Returns a new instance with the same coins and sprite name, so changes to the copy leave the
	/// configured entry alone.
	/// </summary>
	public Rewords CreateACopy()
	{
		return new Rewords(){Coins = Coins, RankSpriteName = RankSpriteName};
	}
}

public class FinishRaceHUDManager : MonoBehaviour 
{
	public GameObject CoinHUD;
	public tk2dBaseSprite CoinsIcon;
	public tk2dBaseSprite FirstPlaceRewordIcon;
	public tk2dTextMesh ExtraCoinsText;



	public Rewords[] RanksReword;
	

	private int coinsToAdd = 0;

	public float timeTOMove = 0.7f;

	public float delaytime = 0.7f;

	[SerializeField]
	private Vector3 LocalRankPosition = Vector3.zero;

	void Start () 
	{

	}

	public void ShowWindow()
	{
		// Ranks start at 1, and rank 1 reads RanksReword[0], so the array needs an entry for every
		// rank that can occur.
		int currentRank = SceneManager.instance.PlayerRank;
		
		if(currentRank == 1)
			FirstPlaceRewordIcon.gameObject.SetActive(true);
		else if(RanksReword[currentRank-1].Coins ==0)
			FirstPlaceRewordIcon.gameObject.SetActive(false);
		else
			FirstPlaceRewordIcon.gameObject.SetActive(false);

		// The delayed shrink to zero shared by the rank and the icon. With the defaults, the rank
		// moves during the first 0.7 s and shrinks from 0.7 s to 1.4 s, which is when
		// TurnOffObjects runs.
		Hashtable h = iTween.Hash("scale", Vector3.zero, "time", timeTOMove, "delay", delaytime);
		iTween.MoveTo(SceneManager.instance.Rank.gameObject, iTween.Hash("islocal", false, "position", transform.TransformPoint(LocalRankPosition), "time", timeTOMove));
		iTween.ScaleTo(SceneManager.instance.Rank.gameObject, iTween.Hash("scale", new Vector3(0.7f, 0.7f , 0.7f),"time", timeTOMove*0.5f));
		// Tweens a value from 0 to the rank's coins over timeTOMove, and each update is sent to
		// CoinsCounter on this object.
		iTween.ValueTo(ExtraCoinsText.gameObject, iTween.Hash("from", 0, "to", RanksReword[currentRank-1].Coins, "time", timeTOMove, "easetype",  iTween.EaseType.linear, "onupdate", "CoinsCounter", "onupdatetarget", gameObject));
		iTween.ScaleTo(SceneManager.instance.Rank.gameObject, h);
		iTween.ScaleTo(FirstPlaceRewordIcon.gameObject, h);
		
		coinsToAdd = RanksReword[currentRank-1].Coins;
		
		// The size and HUD position are set before OnCarCollectCoin credits the coins at the
		// player car's position.
		SceneManager.instance.BonusUIDisplayer.SetCustomSizeForNextItem(CoinsIcon.scale, ExtraCoinsText.scale);
		SceneManager.instance.BonusUIDisplayer.SetCustomHudPositionForNextItem(CoinsIcon.transform.position);
		
		SceneManager.instance.OnCarCollectCoin(SceneManager.instance.PlayerCar.GetComponent<CarInfo>(), coinsToAdd, SceneManager.instance.PlayerCar.transform.position);
		
		// Hides the rank and icon once the delayed shrink has ended.
		Invoke("TurnOffObjects", delaytime + timeTOMove);


	}

	private void TurnOffObjects()
	{
		FirstPlaceRewordIcon.gameObject.SetActive(false);
		
		SceneManager.instance.Rank.gameObject.SetActive(false);

	}
	
	private void CoinsCounter(float value)
	{
		// Truncates the tweened value, so 12.8 shows as 12.
		ExtraCoinsText.text = ((int)value).ToString();
	}
	
	void Update () 
	{
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		// Marks in the editor the world point the rank moves to.
		Gizmos.DrawWireSphere(transform.TransformPoint(LocalRankPosition), 0.2f);
	}
}
