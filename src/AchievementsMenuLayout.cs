/*
 * Builds and refreshes the achievements poster menu, and opens the Google Play achievements
 * screen. Start subscribes to language changes and then builds one AchievementItem per tier of
 * every achievement under Content, stacking them downward by CellOffset. A language change only
 * re-runs the data pass, which calls SetupAchievement on each existing item again without
 * rebuilding anything. achievementItems maps each achievement's index in AllAchievements to its
 * tier items, so it must be created by a rebuild before any refresh pass reads it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class AchievementsMenuLayout : PosterMenu {
	
	public GameObject Content;
	public AchievementItem AchievementItemPrefab;
	[Range(0f, 1f)]
	public float CellOffset;
	[SerializeField]
	public ScrollArea scrollArea;
	
	// Google Play
	// =================
	public tk2dUIItem GPGS_Achievements;
	
	/// <summary>
	/// Keyed by the achievement's index in AchievementInfo.instance.AllAchievements; each list
	/// holds that achievement's tier items in creation order.
	/// </summary>
	private Dictionary<int, List<AchievementItem>> achievementItems;
	
	/// <summary>
	/// Running count of tier items actually kept; it doubles as the next row index for CreateItem.
	/// </summary>
	private int numOfAchievements;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		GarageManager.instance.LanguageChanged += instance_LanguageChanged;
		// Passing true makes the first pass create the items; ClearItems inside it also allocates
		// achievementItems.
		SetUpContainer(true);
	}

	private void instance_LanguageChanged (object sender, EventArgs e)
	{
		// Refresh only: the existing items re-read their texts, so no objects are created or
		// destroyed.
		SetUpContainer();
	}
	
	private void OnEnable()
	{
		GPGS_Achievements.OnClick += GPGS_Achievements_OnClick;	
	}
	
	private void GPGS_Achievements_OnClick()
	{
		// If the user is already signed in the native UI opens at once; otherwise it opens only
		// after sign-in succeeds, and a failed sign-in does nothing.
		if (Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
		else 
		{
			Social.localUser.Authenticate((bool success) => {
				if (success)
				{
					Social.ShowAchievementsUI();
				}
			}); 
		}
	}
	
	
	private void SetUpContainer(bool recreateItems = false)
	{
		if (recreateItems)
		{
			// created all the achievement elements
			int achievementesCount = AchievementInfo.instance.AllAchievements.Length;
			// Destroys the old rows and replaces the dictionary, so this pass starts from an empty
			// layout at row 0.
			ClearItems();
			numOfAchievements = 0;
			for (int i = 0; i < achievementesCount; i++)
			{
				AchievementInfo.AchievementData achievement = AchievementInfo.instance.AllAchievements[i];
				AchievementInfo.AchievementTier[] tiersArray = achievement.GetElements();
				List<AchievementItem> tiers = new List<AchievementItem>(tiersArray.Length);
				if (achievementItems.ContainsKey(i))
				{
					achievementItems[i] = tiers;
				}
				else
				{
					achievementItems.Add(i, tiers);
				}
				for (int j = 0; j < tiersArray.Length; j++)
				{
					// this we need to instantiate it as an gameObject.we wouldn't want an more specialized type to be instantiated
					GameObject tmpTier = CreateItem(numOfAchievements); 
					AchievementItem tierItem = tmpTier.GetComponent<AchievementItem>();
					if (tierItem != null)
					{
						tiers.Add(tierItem);
						// The counter only advances for kept items, so a dropped object leaves no
						// gap: its row is reused by the next item.
						numOfAchievements++;
					}
					else
					{
						// An instance without an AchievementItem component is discarded and never
						// added to the tier list.
						Destroy(tmpTier);
					}
				}
			}
		}
		
		// refreshing the achievement elements data
		foreach (var item in achievementItems)
		{
			List<AchievementItem> achievemenTiers = item.Value;
			AchievementInfo.AchievementData achievement = AchievementInfo.instance.AllAchievements[item.Key];
			for (int j = 0; j < achievemenTiers.Count; j++)
			{
				// j is the item's position in its tier list, so each row shows the tier at that
				// position.
				achievemenTiers[j].SetupAchievement(achievement, j);
			}
		}
	}
	
	public override void Open()
	{
		base.Open ();
		scrollArea.InvokeCalculateContentExtents(UnityEngine.Time.deltaTime);
	}
	
	private void ClearItems()
	{
		// Resets Content's local y to 0 while keeping x and z, so the list starts at the top
		// again.
		Content.transform.localPosition = new Vector3(Content.transform.localPosition.x,0,Content.transform.localPosition.z);
		// Walks the children from the last index down to the first.
		for (int i = Content.transform.childCount - 1; i >= 0; i--)
		{
			DestroyObject(Content.transform.GetChild(i).gameObject);
		}
		
		achievementItems = new Dictionary<int, List<AchievementItem>>(AchievementInfo.instance.AllAchievements.Length);
	}
	
	private GameObject CreateItem(int index){
		GameObject obj = Instantiate(AchievementItemPrefab.gameObject) as GameObject;
		obj.transform.parent = Content.transform;
		// Rows go downward in equal steps, e.g. index 3 with CellOffset 0.25 sits at local y
		// -0.75.
		obj.transform.localPosition = new Vector3(0f, -index * CellOffset, 0f);
		obj.transform.localRotation = Quaternion.identity;
		
		return obj;
	}
	
	private void OnDisable()
	{
		GPGS_Achievements.OnClick -= GPGS_Achievements_OnClick;
	}
	
	private void OnDestroy()
	{
		GarageManager.instance.LanguageChanged -= instance_LanguageChanged;
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}
}
