/*
 * Keeps map, experience and gameplay settings in one asset loaded lazily from Resources. Map
 * unlock state lives in a cached bool array, filled on first use from EncryptedPlayerPrefs under
 * keys "mapunlocked" plus the map index. Each state is stored as 0 or 1, and every change is
 * written straight back. Editing the asset pushes each map's inspector Unlocked flag into that
 * saved state. The experience settings turn a total XP amount into a level on a linear scale.
 */
using UnityEngine;

public class GeneralSettings : ScriptableObject 
{
    private static GeneralSettings instance = null;

	public MapsSettings Maps;
    public ExperienceSettings Experience;
    public GameplaySettings Gameplay;

    public static GeneralSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<GeneralSettings>("CustomAssets/GeneralSettings");
            }
            return instance;
        }
    }

	void OnValidate()
	{
		// Unity gives nested serializable classes no OnValidate of their own, so the asset
		// forwards the call.
		this.Maps.OnValidate();
	}

    [System.Serializable]
    public class MapsSettings
    {
        [System.Serializable]
        public struct MapsData
        {
            public string Name;
            public int GoldRequirement;
            public bool Unlocked;
            public int MapIndex;
            /// <summary>
            /// This is the player level needed to unlock the map on first run, before any saved
            /// state exists.
            /// </summary>
            public int OldLevelRequirement;

            public MapsData(int gold = 0, bool unlocked = false, int mapIndex = 0, int levelRequired = 0)
            {
                Name = "Name";
                GoldRequirement = gold;
                Unlocked = unlocked;
                MapIndex = mapIndex;
                OldLevelRequirement = levelRequired;
            }
        }

        [Button] public bool LockAll;
		[Button] public bool UnlockAll;

		public MapsData[] MapList = new MapsData[]
        {
            new MapsData(0, false, 3, 0),
            new MapsData(1, false, 4, 3),

            new MapsData(3, false, 5, 7),
            new MapsData(5, false, 6, 9999)
        };

        /// <summary>
        /// Built lazily by InitializeUnlocks; it stays null until the first query or change.
        /// </summary>
        private bool[] unlocks;

        public bool IsMapUnlocked(int index)
		{
            if (unlocks == null)
                InitializeUnlocks();

			// Indices outside the map list report locked.
			if (index >= 0 && index < unlocks.Length)
            {
                // makeshift fix for unlocking first map if gold requirement is 0
                if (MapList[index].GoldRequirement <= 0)
                    return true;

                return unlocks[index];
            }

			return false;
		}

        public void SetMapUnlocked(int index, bool unlocked)
        {
            if (unlocks == null)
                InitializeUnlocks();

            if (index >= 0 && index < unlocks.Length)
            {
                unlocks[index] = unlocked;
                // Convert.ToInt32 stores true as 1 and false as 0.
                EncryptedPlayerPrefs.SetInt("mapunlocked" + index.ToString(), System.Convert.ToInt32(unlocks[index]));
            }
            else
            {
                Debug.Log("Invalid Index in mapunlocks");
            }

            
        }

        private void InitializeUnlocks()
        {
            unlocks = new bool[MapList.Length];
            for (int i = 0; i < unlocks.Length; i++)
            {
                if (!EncryptedPlayerPrefs.HasKey("mapunlocked" + i.ToString()))
                {
                    // On first run without a saved key, the flag comes from the player level and
                    // is saved at once. With the default list and level 5, maps 0 and 1
                    // (requirements 0 and 3) unlock, while maps 2 and 3 (7 and 9999) stay locked.
                    if (i < MapList.Length && MetaGame.instance.Level >= MapList[i].OldLevelRequirement)
                        unlocks[i] = true;
                    else
                        unlocks[i] = false;
                    
                    EncryptedPlayerPrefs.SetInt("mapunlocked" + i.ToString(), System.Convert.ToInt32(unlocks[i]));
                }
                else
                {
                    unlocks[i] = System.Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("mapunlocked" + i.ToString(), System.Convert.ToInt32(MapList[i].Unlocked)));
                }
            }
        }

        public void OnValidate()
	    {
		    if (LockAll)
		    {
			    LockAll = false;
			    UnlockAllMaps(false);
		    }
		    if (UnlockAll)
		    {
			    UnlockAll = false;
			    UnlockAllMaps(true);
		    }
            // Runs after the buttons so that LockAll and UnlockAll reach the saved state too; it
            // also overwrites any saved unlocks with the inspector flags.
            for (int i = 0; i < MapList.Length; i++)
            {
                SetMapUnlocked(i, MapList[i].Unlocked);
            }
	    }

        public void UnlockAllMaps(bool unlock)
        {
            for (int i = 0; i < MapList.Length; i++)
            {
                MapList[i].Unlocked = unlock;
            }
        }
    }

    [System.Serializable]
    public class ExperienceSettings
    {
        public int BaseXP = 1000;
        public int LevelIncrement = 1000;

        /// <summary>
        /// Level 1 covers totals up to BaseXP, and each further LevelIncrement adds one level. With
        /// 1000 and 1000, an exp of 2500 passes 1000 and 2000 and stops at 3000, giving level 3;
        /// exactly 1000 XP stays at level 1.
        /// </summary>
        public int ExperienceToLevel(int exp)
        {
            int ret = 1;
            int tempexp = BaseXP;
            while (exp > tempexp)
            {
                ret++;
                tempexp += LevelIncrement;
            }
            return ret;
        }
    }

    [System.Serializable]
    public class GameplaySettings
    {
        [Range(0f, 5f)] public float PowerGloveDamageFactor = 2f;
        [Range(0f, 5f)] public float PowerGloveKnockFactor = 2f;
        public float PowerDurationInHours = 24f;
    }
}
