/*
 * Holds the achievement table as a ScriptableObject asset loaded lazily from Resources, and looks
 * entries up by index or by title. Each entry's AchievementId is rewritten to its array position
 * when the singleton first loads and again whenever the asset is edited. As a result, ids follow
 * the array order, and reordering entries changes them. Each entry owns an array of tiers, and
 * each tier carries a target value and its silver and gold rewards.
 */
using UnityEngine;

public class AchievementInfo : ScriptableObject 
{
    private static AchievementInfo _instance;

    [Button] public bool Reset;


    public AchievementData[] AllAchievements;


    /// <summary>
    /// The first access loads the asset and runs Initialize once; later calls return the cached
    /// reference.
    /// </summary>
    public static AchievementInfo instance 
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<AchievementInfo>("CustomAssets/AchievementData");
                _instance.Initialize();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Out-of-range ids are clamped rather than rejected: with five entries, id 7 returns index 4
    /// and id -1 returns index 0. It returns null only when the array is null or empty.
    /// </summary>
    public AchievementData GetAchievement(int id)
    {
        AchievementData ach = null;
        if (AllAchievements != null && AllAchievements.Length > 0)
            ach = AllAchievements[Mathf.Clamp(id, 0, AllAchievements.Length - 1)];
        return ach;
    }

    /// <summary>
    /// Matching is exact and case-sensitive; the first entry with the title wins, and null comes
    /// back when none matches.
    /// </summary>
    public AchievementData GetAchievement(string title) 
    {
        AchievementData ach = null;
        if (AllAchievements != null)
        {
            for (int i = 0; i < AllAchievements.Length; i++)
            {
                if (AllAchievements[i].Title == title)
                {
                    ach = AllAchievements[i];
                    break;
                }
            }
        }
        return ach;
    }

    public void Initialize()
    {
        for (int i = 0; i < AllAchievements.Length; i++)
        {
            AllAchievements[i].AchievementId = i;
        }
    }


    void OnValidate()
    {
        for (int i = 0; i < AllAchievements.Length; i++)
        {
            AllAchievements[i].AchievementId = i;
        }

        if (Reset)
        {
            // This is an inspector button, and clearing the flag at once makes the reset run once
            // per click.
            Reset = false;
            AchievementManager.ResetAchievementsProgress();
        }
    }
    [System.Serializable]
	public class AchievementData
	{
        [HideInInspector] public int AchievementId;

		public string Title = string.Empty;
        public string IconName = string.Empty;
        [SerializeField] private int descriptionIndex = 0;

        [SerializeField] private AchievementTier[] Elements;

        public int GetDescriptionIndex()
        {
            return this.descriptionIndex;
        }

        public AchievementTier[] GetElements()
        {
            return this.Elements;
        }


        public bool IsOneTierAchievement()
        {
            return this.Elements.Length == 1;
        }
	}
	
	[System.Serializable]
	public class AchievementTier
	{
		public float Value = 0;
		public int Silvers = 0;
		public int Golds = 0;
        public int TitleIndex = 0;
        public string GPGSAchievementID;

        /// <summary>
        /// Only the silver count decides this, so a tier with golds but no silvers returns false.
        /// </summary>
        public bool IsSilverReward()
        {
            return Silvers > 0;
        }
	}
}
