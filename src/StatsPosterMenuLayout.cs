/*
 * Builds the statistics poster as ten rows of label and value and rebuilds them when the language
 * changes. Each rebuild destroys the old rows, puts the container's y back at 0 and instantiates
 * the prefab once per statistic, stacked CellOffset apart downward. Row text comes from MetaGame's
 * GameStatistics and from GarageManager words found by the IDs in titles. Open remeasures the
 * attached ScrollArea so its limits match the rows.
 */
using UnityEngine;

public class StatsPosterMenuLayout : PosterMenu {

	public GameObject StatsContainer;
	public GameObject StatsContainerItemPrefab;

	[Range(0,1)]
	public float CellOffset;

    [SerializeField]
    Titles titles;

    [SerializeField]
    public ScrollArea scrollArea;

	protected override void Start()
	{
		base.Start();
        // Subscribed in Start and removed in OnDestroy, so the rows follow language changes for as
        // long as this object exists.
        GarageManager.instance.LanguageChanged += instance_LanguageChanged;
		
		SetUpStatsContainer();
	}

    void instance_LanguageChanged(object sender, System.EventArgs e)
    {
        SetUpStatsContainer();
    }

	void OnEnable()
	{
        
	}

	/// <summary>
	/// Row order and spacing come from the index passed to SetUpItem, 0 at the top through 9 at the
	/// bottom.
	/// </summary>
	void SetUpStatsContainer()
	{
		ClearStatsItems();
		
		GameObject AIMatchPlayed = SetUpItem(0 , MetaGame.instance.GameStatistics.AIMatchesPlayed.ToString() , GarageManager.instance.GetWordByID(titles.MatchesPlayed));
		GameObject barrel = SetUpItem(1 , MetaGame.instance.GameStatistics.BarrelsDetonated.ToString() , GarageManager.instance.GetWordByID(titles.BarrelsDetonated));
		GameObject coins = SetUpItem(2 , MetaGame.instance.GameStatistics.CoinsCollected.ToString() , GarageManager.instance.GetWordByID(titles.CoinsCollected));
		GameObject cratesPickedUp = SetUpItem(3 , MetaGame.instance.GameStatistics.CratesPickedUp.ToString() , GarageManager.instance.GetWordByID(titles.CratesPickedUp));
		GameObject diamonds = SetUpItem(4 , MetaGame.instance.GameStatistics.DiamondsCollected.ToString() , GarageManager.instance.GetWordByID(titles.DiamondsCollected));
		GameObject kills = SetUpItem(5 , MetaGame.instance.GameStatistics.Kills.ToString() , GarageManager.instance.GetWordByID(titles.Kills));
		GameObject mines = SetUpItem(6 , MetaGame.instance.GameStatistics.MinesDetonated.ToString() , GarageManager.instance.GetWordByID(titles.MinesDetonated));
		GameObject MVP = SetUpItem(7 , MetaGame.instance.GameStatistics.MVP.ToString() , GarageManager.instance.GetWordByID(titles.MVP));
		GameObject untouchable = SetUpItem(8 , MetaGame.instance.GameStatistics.Untouchable.ToString() , GarageManager.instance.GetWordByID(titles.Untouchable));
		GameObject wins = SetUpItem(9 , MetaGame.instance.GameStatistics.Wins.ToString() , GarageManager.instance.GetWordByID(titles.Wins));

	}

    public override void Open()
    {
        base.Open();
        // Remeasuring on every open keeps the scroll limits in step with the rows built since the
        // last measurement.
        scrollArea.CalculateContentExtents();
    }

	void ClearStatsItems()
	{

        // Resetting y to 0 clears any scroll offset, so the new rows start at the top.
        StatsContainer.transform.localPosition =  new Vector3(StatsContainer.transform.localPosition.x , 0 , StatsContainer.transform.localPosition.z);
		for (int i = StatsContainer.transform.childCount - 1; i >= 0; i--)
		{
			// Destroy takes effect at the end of the frame, so the old rows are still present
			// while the new ones are added.
			Destroy(StatsContainer.transform.GetChild(i).gameObject);
		}
	}

	GameObject SetUpItem(int index , string Value , string Title)
	{
		
		GameObject statsContainerItem = Instantiate(StatsContainerItemPrefab) as GameObject;
		

		statsContainerItem.transform.parent = StatsContainer.transform;
		// Example: with CellOffset 0.5, row 3 sits at local y -1.5.
		statsContainerItem.transform.localPosition = new Vector3(0 , -index * CellOffset , 0);
		statsContainerItem.transform.localRotation = Quaternion.identity;

        // Title and Value pass by reference, so GameTools.FlipIfArabic may change both before they
        // are shown.
        GameTools.FlipIfArabic(ref Title, ref Value);
		// The prefab needs children named Label and Value that carry tk2dTextMesh, or this lookup
		// fails.
		statsContainerItem.transform.FindChild("Label").GetComponent<tk2dTextMesh>().text = Title;
		statsContainerItem.transform.FindChild("Value").GetComponent<tk2dTextMesh>().text = Value;

		return statsContainerItem;



	}
	void OnDisable()
	{
		
	}

	void OnDestroy()
	{
        GarageManager.instance.LanguageChanged -= instance_LanguageChanged;
		
	}
	protected override void Update()
	{

		base.Update();
	}

    /// <summary>
    /// Word IDs set in the inspector, each passed to GarageManager.GetWordByID for one row's label.
    /// </summary>
    [System.Serializable]
    class Titles
    {
        public int MatchesPlayed;

        public int BarrelsDetonated;
        public int CoinsCollected;
        public int CratesPickedUp;
        public int DiamondsCollected;
        public int Kills;
        public int MinesDetonated;
        public int MVP;
        public int Untouchable;
        public int Wins;
    }

	
}
