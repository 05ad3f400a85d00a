/*
 * Holds the player's saved meta-game state (currencies, level, XP, fuel, purchase flags, options,
 * reward timer, timestamps and battle statistics) in a lazily created singleton. The constructor
 * reads every value from EncryptedPlayerPrefs, and each property setter writes its value back at
 * once. The setters for currencies, level, XP, fuel and infinite fuel raise events, and the
 * constructor subscribes its own handlers to four of those events. A battle reward stash collects
 * coins, diamonds, XP, two multipliers and pairs of achievement values; ApplyStash folds the stash
 * into the currencies, queues achievement feedback, then empties and saves the stash. Statistics
 * from each battle are added to a running total that is saved after every addition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MetaGame
{
    public event DiamondsChangeDelegate Delegate_GoldChange;
    public event CoinsChangeDelegate Delegate_SilverChange;
    public event LevelGainDelegate Delegate_LevelGain;
    public event XPGainDelegate Delegate_XPGain;
    public event InfiniteFuelChangeDelegate Delegate_InfiniteFuelChange;
    public event FuelChangeDelegate Delegate_FuelChange;

    public const float FUEL_REFILL_TIME = 20 * 60f; //REFILL every 20 minutes
    /// <summary>
    /// The constructor picks either MAXFUEL or UPGRADEDMAXFUEL into CurrentMaxFuel, depending on
    /// FuelUpgraded, and the Fuel setter clamps to CurrentMaxFuel.
    /// </summary>
    public const int MAXFUEL = 5;
    public const int UPGRADEDMAXFUEL = 15;
    public const float DAILY_REWARD_TIME = 24; 
    public const float VIDEO_REWARD_TIME = 24;
    /// <summary>
    /// 86400 is the number of seconds in 24 hours.
    /// </summary>
    public const float RewordUnlockTime = 86400f;


    /// <summary>
    /// Change delegates receive the value before the assignment and the value after it, so a
    /// subscriber can compute the difference itself.
    /// </summary>
    public delegate void CoinsChangeDelegate(int oldVal, int newVal);

    public delegate void DiamondsChangeDelegate(int oldVal, int newVal);

    public delegate void FuelChangeDelegate(int oldfuel, int newfuel);

    public delegate void InfiniteFuelChangeDelegate();

    public delegate void LevelGainDelegate(int newLevel);

    public delegate void XPGainDelegate(int xpGained);

    public const int INACTIVE_USER_TIME_HOURS = 48;
    public const int SHOW_TUTORIAL_COUNT = 3;

    private static MetaGame metaInstance;

    

    GameInfo gameInfo;
    /// <summary>
    /// Loads the asset from Resources on first access and caches it. The Unity object bool check
    /// also treats a destroyed asset as missing and loads it again. The constructor reads BuildName
    /// through this property, so the asset has to load before the singleton can be built.
    /// </summary>
    public GameInfo GameInfoData
    {
        get
        {
            if (!gameInfo)
            {
                gameInfo = Resources.Load<GameInfo>("CustomAssets/GameInfoData");
            }
            return gameInfo;
        }
    }



    public float RefillTime;
    /// <summary>
    /// A new instance is created only while Application.isPlaying is true, so outside play mode
    /// this returns null until one has been created.
    /// </summary>
    public static MetaGame instance
    {
        get
        {
            if (metaInstance == null && Application.isPlaying)
            {
                metaInstance = new MetaGame();
            }

            return metaInstance;
        }
    }

    /// <summary>
    /// Order matters here: fuelUpgraded must be loaded before CurrentMaxFuel is computed, and the
    /// stash and statistics are set up last so that no public method sees null containers.
    /// </summary>
    public MetaGame()
    {
        // The key includes the build name and defaults to 1, so IsNewVersion is true only on the
        // first construction under a given build name; the write below stores 0 for later runs.
        IsNewVersion = Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("GalmeNo" + GameInfoData.BuildName, 1));
        // Only the constructor fills this field; the FirstRun setter writes prefs but leaves the
        // cached value unchanged.
        firstRun = Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("First_Run", 1));

        EncryptedPlayerPrefs.SetInt("GalmeNo" + GameInfoData.BuildName, 0);

        // A fresh install starts with 1000 coins and 0 diamonds.
        coins = EncryptedPlayerPrefs.GetInt("coins", 1000);
        diamonds = EncryptedPlayerPrefs.GetInt("diamonds", 0);

        level = EncryptedPlayerPrefs.GetInt("level", 1);
        xp = EncryptedPlayerPrefs.GetInt("xp", 0);
        // The value is written straight to the field, so the Fuel clamp and the fuel event are not
        // applied to what was loaded.
        fuel = EncryptedPlayerPrefs.GetInt("fuel", MAXFUEL);

        garageVisits = EncryptedPlayerPrefs.GetInt("CHARTBOOST_GarageVisits", 0);
        completedRacesCount = EncryptedPlayerPrefs.GetInt("Garage_CompletedRace", 0);

        fuelUpgraded = Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("Fuel_FuelUpgraded", 0));
        adsRemoved = Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("Store_NitroRemoveAds", 0));
        infiniteFuel = Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("Store_NitroInfiniteFuel", 0));

        //Game Options
        soundOutput = Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("Sound_soundoutput", 1));
        musicOutput = Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("Sound_musicoutput", 1));

        // Computed once from the loaded flag. The FuelUpgraded setter does not recompute it.
        CurrentMaxFuel = FuelUpgraded ? UPGRADEDMAXFUEL : MAXFUEL;

        shouldLogIn = Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("Options_FacebookLoggedIn", 0));

        //One Time based rewards
        facebookReward = Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("Garage_FacebookReward", 0));
        firstPlayGame = Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("Garage_FirstPlayGame", 1));
        languageSelected = EncryptedPlayerPrefs.GetInt("Language_", 0);

        remainingTimeToUnlockReward = EncryptedPlayerPrefs.GetFloat("RemainingTimeToUnlockReward", 0);
        // On first run both timestamps default to the current time, formatted with
        // DateTime.ToString in the current culture.
        exitGarageTimeStamp = EncryptedPlayerPrefs.GetString("ExitGarageTimeStamp", DateTime.Now.ToString());
        exitGameTimeStamp = EncryptedPlayerPrefs.GetString("ExitGameTimeStamp", DateTime.Now.ToString());

        // With these handlers subscribed, the Level, Fuel, XP and InfiniteFuel setters always have
        // at least one subscriber when they invoke their events.
        Delegate_LevelGain += OnGainLevel;
        Delegate_FuelChange += OnFuelChange;
        Delegate_XPGain += OnGainXP;
        Delegate_InfiniteFuelChange += OnInfiniteFuelChange;


        // Creates the empty stash dictionaries that every stash method indexes into.
        initializeStash();

        // Creates gameStatistics and fills it from prefs.
        LoadStats();
    }

    #region Variables

    private bool firstRun;

    private int diamonds;

    private int coins;

    private int level;

    private int xp;

    private bool fuelUpgraded;

    public int CurrentMaxFuel;

    private bool adsRemoved;

    private bool infiniteFuel;

    StatsData gameStatistics;

    bool shouldLogIn;

    bool facebookReward;

    bool firstPlayGame;

    int garageVisits;

    int completedRacesCount;

    bool soundOutput;

    bool musicOutput;

    int languageSelected;

    float remainingTimeToUnlockReward;

    string exitGarageTimeStamp;
    string exitGameTimeStamp;


    public NPCHelperMsgState NPChelperState;

    #endregion

    #region Properties/Accessors/Mutators
    public bool IsNewVersion { get; private set; }

    /// <summary>
    /// The getter returns the value read at construction, so assigning here takes effect only for a
    /// later instance.
    /// </summary>
    public bool FirstRun
    {
        get
        {
            return firstRun;
        }

        set
        {
            EncryptedPlayerPrefs.SetInt("First_Run", Convert.ToInt32(value));
        }
    }

    /// <summary>
    /// Negative input is clamped to 0. The change handler runs only when the value actually differs
    /// and while the field still holds the old value; the prefs write happens on every assignment.
    /// For example, with diamonds at 5, setting -3 stores 0 and reports (5, 0).
    /// </summary>
    public int Golds
    {
        get { return diamonds; }
        set
        {
            var newVal = Mathf.Max(value, 0);
            if (newVal != diamonds)
            {
                OnDiamondsSet(diamonds, newVal);
            }

            diamonds = newVal;
            EncryptedPlayerPrefs.SetInt("diamonds", diamonds);
        }

        
    }

    /// <summary>
    /// Works like Golds but for coins: clamped at 0, notified only on a change, persisted on every
    /// assignment.
    /// </summary>
    public int Silvers
    {
        get
        {
            return coins;
        }
        set
        {
            var newVal = Mathf.Max(value, 0);
            if (newVal != coins)
            {
                OnCoinsSet(coins, newVal);
            }

            coins = newVal; ;
            EncryptedPlayerPrefs.SetInt("coins", coins);
        }
        
    }
   

    /// <summary>
    /// Negative input becomes positive through Mathf.Abs. The level-gain event fires only when the
    /// new value is higher: with level 3, setting -5 stores 5 and raises LevelGain(5), while
    /// setting 2 raises nothing.
    /// </summary>
    public int Level
    {
        get
        {
            return level;
        }
        set
        {
            var newVal = Mathf.Abs(value);

            if (level < newVal)
            {
                Delegate_LevelGain(newVal);
            }

            level = newVal;
            EncryptedPlayerPrefs.SetInt("level", level);
        }
    }

    /// <summary>
    /// The gain is taken from the raw value before Mathf.Abs. For example, with xp 10, setting 25
    /// stores 25 and raises XPGain(15); the field is updated before the event fires.
    /// </summary>
    public int XP
    {
        get
        {
            return xp;
        }
        set
        {
            var xpGained = value - xp;

            var newVal = Mathf.Abs(value);
            xp = newVal;
            

            if (xpGained > 0)
            {
                Delegate_XPGain(xpGained);
            }
            
            EncryptedPlayerPrefs.SetInt("xp", xp);
        }
    }

    public bool FuelUpgraded
    {
        get
        {
            return fuelUpgraded;
        }

        set
        {
            fuelUpgraded = value;
            EncryptedPlayerPrefs.SetInt("Fuel_FuelUpgraded", Convert.ToInt32(fuelUpgraded));
        }
        
    }

    public bool AdsRemoved
    {
        get
        {
            return adsRemoved;
        }

        set
        {
            adsRemoved = value;
            EncryptedPlayerPrefs.SetInt("Store_NitroRemoveAds", Convert.ToInt32(adsRemoved));
        }
    }

    /// <summary>
    /// The event fires on every assignment, including one that repeats the current value.
    /// </summary>
    public bool InfiniteFuel
    {
        get
        {
            return infiniteFuel;
        }

        set
        {
            infiniteFuel = value;
            EncryptedPlayerPrefs.SetInt("Store_NitroInfiniteFuel", Convert.ToInt32(infiniteFuel));
            Delegate_InfiniteFuelChange();
        }
    }

    public StatsData GameStatistics
    {
        get
        {
            return gameStatistics;
        }
    }

    public bool ShouldLogIn
    {
        get
        {
            return shouldLogIn;
        }

        set
        {
            shouldLogIn = value;
            EncryptedPlayerPrefs.SetInt("Options_FacebookLoggedIn", Convert.ToInt32(shouldLogIn));
        }
    }

    public bool FacebookReward
    {
        get
        {
            return facebookReward;
        }

        set
        {
            facebookReward = value;
            EncryptedPlayerPrefs.SetInt("Garage_FacebookReward", Convert.ToInt32(facebookReward));
        }
    }

    [Obsolete("This property is deprecated, Use FirstRun instead")]
    public bool FirstPlayGame
    {
        get
        {
            return firstPlayGame;
        }

        set
        {
            firstPlayGame = value;
            EncryptedPlayerPrefs.SetInt("Garage_FirstPlayGame", Convert.ToInt32(firstPlayGame));
        }
    }

    public int GarageVisits
    {
        get
        {
            return garageVisits;
        }

        set
        {
            garageVisits = value;
            EncryptedPlayerPrefs.SetInt("CHARTBOOST_GarageVisits", garageVisits);
        }
    }

    public int CompletedRacesCount
    {
        get
        {
            return completedRacesCount;
        }

        set
        {
            completedRacesCount = value;
            EncryptedPlayerPrefs.SetInt("Garage_CompletedRace", completedRacesCount);
        }
    }

    /// <summary>
    /// SoundManager is told about the toggle only when the value changes and a manager exists. The
    /// flag is saved either way.
    /// </summary>
    public bool SoundOutput
    {
        get
        {
            return soundOutput;
        }

        set
        {
            if(soundOutput != value && SoundManager.instance)
                SoundManager.instance.OnSoundChannelToggle(value);

            soundOutput = value;
            EncryptedPlayerPrefs.SetInt("Sound_soundoutput", Convert.ToInt32(soundOutput));
        }
    }

    /// <summary>
    /// Same pattern as SoundOutput, applied to the music channel.
    /// </summary>
    public bool MusicOutput
    {
        get
        {
            return musicOutput;
        }

        set
        {
            if (musicOutput != value && SoundManager.instance)
                SoundManager.instance.OnMusicChannelToggle(value);

            musicOutput = value;

            EncryptedPlayerPrefs.SetInt("Sound_musicoutput", Convert.ToInt32(musicOutput));
        }
    }

    public int LanguageSelected
    {
        get
        {
            return languageSelected;
        }

        set
        {
            languageSelected = value;
            EncryptedPlayerPrefs.SetInt("Language_", languageSelected);
        }
    }

    /// <summary>
    /// Saved as a float under its own key on every assignment; this class only stores it.
    /// </summary>
    public float RemainingTimeToUnlockReward
    {
        get
        {
            return remainingTimeToUnlockReward;
        }

        set
        {
            remainingTimeToUnlockReward = value;
            EncryptedPlayerPrefs.SetFloat("RemainingTimeToUnlockReward", remainingTimeToUnlockReward);
        }
    }

    /// <summary>
    /// Timestamps are kept as strings, and the string is persisted exactly as given.
    /// </summary>
    public string ExitGarageTimeStamp
    {
        get
        {
            return exitGarageTimeStamp;
        }

        set
        {
            exitGarageTimeStamp = value;
            EncryptedPlayerPrefs.SetString("ExitGarageTimeStamp", exitGarageTimeStamp);
        }
    }

    public string ExitGameTimeStamp
    {
        get
        {
            return exitGameTimeStamp;
        }

        set
        {
            exitGameTimeStamp = value;
            EncryptedPlayerPrefs.SetString("ExitGameTimeStamp", exitGameTimeStamp);
        }
    }



    #region Fuel

    int fuel;
    /// <summary>
    /// Clamped to the range 0..CurrentMaxFuel and persisted on every assignment. The event fires
    /// only on a change, after the field is updated. For example, with CurrentMaxFuel 5 and fuel 2,
    /// setting 9 stores 5 and raises FuelChange(2, 5).
    /// </summary>
    public int Fuel
    {
        get
        {
            return fuel;
        }

        set
        {
            var newVal = Mathf.Clamp(value, 0, CurrentMaxFuel);

            EncryptedPlayerPrefs.SetInt("fuel", newVal);


            if (fuel != newVal)
            {
                var oldFuel = fuel;
                fuel = newVal;
                Delegate_FuelChange(oldFuel, newVal);
            }

        }
    }
    #endregion
    #endregion

    #region Utilities
    /// <summary>
    /// Routes messages through GameTools.Print; the context argument is ignored.
    /// </summary>
    protected void print(object message, UnityEngine.Object context = null)
    {
        GameTools.Print(message);
    }

    /// <summary>
    /// Each component reads its own saved tier, defaulting to 0. Only Wheel uses otherIndex, which
    /// is appended to the key: otherIndex 2 reads "GCC_wheel2". Enum values not listed here return
    /// 0.
    /// </summary>
    public int GetCarComponentTierFromPersistent(CarComponents comp, int otherIndex = 0)
    {
        int tier = 0;

        switch (comp)
        {
            case CarComponents.Carbody:
                {
                    tier = EncryptedPlayerPrefs.GetInt("GCC_body", 0);
                }
                break;

            case CarComponents.CarTexture:
                {
                   tier = EncryptedPlayerPrefs.GetInt("GCC_texture", 0);
                }
                break;

            case CarComponents.Glove:
                {
                    tier = EncryptedPlayerPrefs.GetInt("GCC_glove", 0);
                }
                break;

            case CarComponents.HiddenLight:
                {
                    tier = EncryptedPlayerPrefs.GetInt("GCC_hiddenlight", 0);
                }
                break;

            case CarComponents.Skid:
                {
                    tier = EncryptedPlayerPrefs.GetInt("GCC_skid", 0);
                }
                break;

            case CarComponents.TCore:
                {
                    tier = EncryptedPlayerPrefs.GetInt("GCC_tcore", 0);
                }
                break;

            case CarComponents.Wheel:
                {
                    tier = EncryptedPlayerPrefs.GetInt("GCC_wheel" + otherIndex, 0);
                }
                break;
        }

        return tier;

    }
    #endregion

    #region Stash
    /// <summary>
    /// Keys 0 to 2 accumulate amounts, while keys 3 and 4 are overwritten. All five keys must exist
    /// for the indexers below to work, and initializeStash and LoadStashFromPersistent both create
    /// them.
    /// </summary>
    Dictionary<int, float> collectableStash; // 0-Coin, 1-Gold, 2-XP, 3-multmvp,4-multuntouch
    /// <summary>
    /// The two lists run in parallel: position i in list 0 pairs with position i in list 1.
    /// </summary>
    Dictionary<int, List<int>> achievementStash; //0-Achievement Array Index, 1-Achievement Tier ID

    /// <summary>
    /// Add coins to battle reward stash
    /// </summary>
    /// <param name="amount"></param>
    public void AddCoinsToStash(int amount)
    {
        // The += operator reads the existing key and then writes it back; amounts are stored as
        // floats.
        collectableStash[0] += amount;
    }

    /// <summary>
    /// Add diamonds to battle reward stash
    /// </summary>
    /// <param name="amount"></param>
    public void AddDiamondsToStash(int amount)
    {
        collectableStash[1] += amount;
    }

    /// <summary>
    /// Add experience to battle reward stash
    /// </summary>
    /// <param name="amount"></param>
    public void AddExperienceToStash(int amount)
    {
        collectableStash[2] += amount;
    }

    /// <summary>
    /// Add MVP factor to battle reward stash
    /// </summary>
    /// <param name="multiplier"></param>
    public void SetMVPFactor(float multiplier)
    {
        // Replaces any earlier MVP value instead of adding to it. ApplyStash treats only values
        // above 0 as active.
        collectableStash[3] = multiplier;
    }

    /// <summary>
    /// Add Untouchable factor to battle reward stash
    /// </summary>
    /// <param name="multiplier"></param>
    public void SetUntouchableFactor(float multiplier)
    {
        collectableStash[4] = multiplier;
    }

    /// <summary>
    /// Save stash information to disk.
    /// </summary>
    public void SaveStashToPersistent()
    {
        // Each collectable is written under its own float key.
        EncryptedPlayerPrefs.SetFloat("stash_collectable_coins", collectableStash[0]);
        EncryptedPlayerPrefs.SetFloat("stash_collectable_diamonds", collectableStash[1]);
        EncryptedPlayerPrefs.SetFloat("stash_collectable_xp", collectableStash[2]);
        EncryptedPlayerPrefs.SetFloat("stash_collectable_mvp", collectableStash[3]);
        EncryptedPlayerPrefs.SetFloat("stash_collectable_untouchable", collectableStash[4]);


        // The count comes from list 0, and list 1 is indexed at the same positions, so it needs at
        // least as many entries.
        EncryptedPlayerPrefs.SetInt("stash_achievement_count", achievementStash[0].Count);
        for (int i = 0; i < achievementStash[0].Count; i++)
        {
            EncryptedPlayerPrefs.SetInt("stash_achievements_index" + i, achievementStash[0][i]);
            EncryptedPlayerPrefs.SetInt("stash_achievements_tierID" + i, achievementStash[1][i]);
        }
    }

    /// <summary>
    /// Stores the caller's list references, so later changes the caller makes to those lists show
    /// up in the stash.
    /// </summary>
    public void SaveAchievementsToStash(List<int> achievementArrayIndices, List<int> achievementTierID)
    {
        achievementStash[0] = achievementArrayIndices;
        achievementStash[1] = achievementTierID;
    }

    /// <summary>
    /// Load stash information from disk.
    /// </summary>
    public void LoadStashFromPersistent()
    {
        // Clearing before Add is required, because Add throws on a key that already exists.
        collectableStash.Clear();
        collectableStash.Add(0, EncryptedPlayerPrefs.GetFloat("stash_collectable_coins"));
        collectableStash.Add(1, EncryptedPlayerPrefs.GetFloat("stash_collectable_diamonds"));
        collectableStash.Add(2, EncryptedPlayerPrefs.GetFloat("stash_collectable_xp"));
        collectableStash.Add(3, EncryptedPlayerPrefs.GetFloat("stash_collectable_mvp"));
        collectableStash.Add(4, EncryptedPlayerPrefs.GetFloat("stash_collectable_untouchable"));

        achievementStash.Clear();
        // The saved count drives how many index and tier pairs are read back.
        var count = EncryptedPlayerPrefs.GetInt("stash_achievement_count");
        achievementStash.Add(0, new List<int>(count));
        achievementStash.Add(1, new List<int>(count));

        for (int i = 0; i < count; i++)
        {
            achievementStash[0].Add(EncryptedPlayerPrefs.GetInt("stash_achievements_index" + i));
            achievementStash[1].Add(EncryptedPlayerPrefs.GetInt("stash_achievements_tierID" + i));
        }

    }

    /// <summary>
    /// Applies the current stash items and remove it from the stash
    /// </summary>
    public void ApplyStash()
    {
        // The multiplier is 1 when neither factor is above 0; otherwise it is the sum of the
        // active factors. For example, MVP 1.5 and Untouchable 0.5 give 2.0, and Untouchable 0.5
        // alone gives 0.5.
        var collectionsMultiplier = 0f;

        var MVPFactorApplied = false;
        var UntouchableFactorApplied = false;

        if (collectableStash[3] > 0f)
            MVPFactorApplied = true;

        if (collectableStash[4] > 0f)
            UntouchableFactorApplied = true;

        if(MVPFactorApplied == false && UntouchableFactorApplied == false)
        {
            collectionsMultiplier = 1;
        }
        else
        {
            if(MVPFactorApplied)
                collectionsMultiplier = collectableStash[3];

            if (UntouchableFactorApplied)
                collectionsMultiplier += collectableStash[4];
        }

        // Assigning through the properties runs their clamping, events and saving. The int cast
        // truncates, so 33 coins times 1.5 becomes 49.
        Silvers += (int)(collectableStash[0] * collectionsMultiplier);
        Golds += (int)(collectableStash[1] * collectionsMultiplier);
        XP += (int)(collectableStash[2] * collectionsMultiplier);

        // Each saved index selects an entry in AchievementInfo.instance.AllAchievements, and the
        // tier list is passed alongside in the same order.
        var achievements = new List<AchievementInfo.AchievementData>(achievementStash[0].Count);
        for (int i = 0; i < achievementStash[0].Count; i++)
        {
            achievements.Add(AchievementInfo.instance.AllAchievements[achievementStash[0][i]]);
        }

        GarageAchievementsFeedbackManager.Instance.AddAchievementsToQueue(achievements, achievementStash[1]);
        GarageAchievementsFeedbackManager.Instance.PlayFeedback();
        // The stash is reset before it is saved, so the saved copy is empty and the same rewards
        // cannot be applied again from disk.
        initializeStash();
        SaveStashToPersistent();

    }

    /// <summary>
    /// Recieves statistics at the end of each battle. Stats includes Number of Wins, Number of Kills, etc.
    /// </summary>
    /// <param name="data"></param>
    public void ReceiveNewStatsFromBattle(StatsData data)
    {
        // Uses StatsData's + operator to merge this battle's counts into the running total, then
        // saves the whole total.
        gameStatistics += data;
        SaveStats();
    }

    /// <summary>
    /// Forces the singleton to initialize safely. 
    /// </summary>
    public static void InitializeInstance()
    {
        if (instance != null)
            GameTools.Print("Meta is initialized");
    }

    /// <summary>
    /// Creates new containers, so any list references handed over through SaveAchievementsToStash
    /// are released, not cleared.
    /// </summary>
    void initializeStash()
    {
        collectableStash = new Dictionary<int, float>();
        collectableStash.Add(0, 0);
        collectableStash.Add(1, 0);
        collectableStash.Add(2, 0);
        collectableStash.Add(3, 0);
        collectableStash.Add(4, 0);

        achievementStash = new Dictionary<int, List<int>>(2);
        achievementStash.Add(0, new List<int>(3));
        achievementStash.Add(1, new List<int>(3));
    }

    /// <summary>
    /// Each counter is saved under its own key. The method returns early, with a warning, when
    /// there is nothing to save.
    /// </summary>
    void SaveStats()
    {

        if (gameStatistics == null)
        {
            Debug.LogWarning("Cannot save game statistics, since gameStatistics is null");
            return;
        }

        EncryptedPlayerPrefs.SetInt("statistics_AIMatches", gameStatistics.AIMatchesPlayed);
        EncryptedPlayerPrefs.SetInt("statistics_BarrelsDetonated", gameStatistics.BarrelsDetonated);
        EncryptedPlayerPrefs.SetInt("statistics_CoinsCollected", gameStatistics.CoinsCollected);
        EncryptedPlayerPrefs.SetInt("statistics_CratesPickedUp", gameStatistics.CratesPickedUp);
        EncryptedPlayerPrefs.SetInt("statistics_DiamondsCollected", gameStatistics.DiamondsCollected);
        EncryptedPlayerPrefs.SetInt("statistics_Kills", gameStatistics.Kills);
        EncryptedPlayerPrefs.SetInt("statistics_MinesDetonated", gameStatistics.MinesDetonated);
        EncryptedPlayerPrefs.SetInt("statistics_MVP", gameStatistics.MVP);
        EncryptedPlayerPrefs.SetInt("statistics_PerfectShifts", gameStatistics.PerfectShifts);
        EncryptedPlayerPrefs.SetInt("statistics_Untouchable", gameStatistics.Untouchable);
        EncryptedPlayerPrefs.SetInt("statistics_Wins", gameStatistics.Wins);
    }

    /// <summary>
    /// Reuses an existing object when there is one, and every field is overwritten with the saved
    /// value or 0.
    /// </summary>
    void LoadStats()
    {
        if (gameStatistics == null)
            gameStatistics = new StatsData();

        gameStatistics.AIMatchesPlayed = EncryptedPlayerPrefs.GetInt("statistics_AIMatches", 0);
        gameStatistics.BarrelsDetonated = EncryptedPlayerPrefs.GetInt("statistics_BarrelsDetonated", 0);
        gameStatistics.CoinsCollected = EncryptedPlayerPrefs.GetInt("statistics_CoinsCollected", 0);
        gameStatistics.CratesPickedUp = EncryptedPlayerPrefs.GetInt("statistics_CratesPickedUp", 0);
        gameStatistics.DiamondsCollected = EncryptedPlayerPrefs.GetInt("statistics_DiamondsCollected", 0);
        gameStatistics.Kills = EncryptedPlayerPrefs.GetInt("statistics_Kills", 0);
        gameStatistics.MinesDetonated = EncryptedPlayerPrefs.GetInt("statistics_MinesDetonated", 0);
        gameStatistics.MVP = EncryptedPlayerPrefs.GetInt("statistics_MVP", 0);
        gameStatistics.PerfectShifts = EncryptedPlayerPrefs.GetInt("statistics_PerfectShifts", 0);
        gameStatistics.Untouchable = EncryptedPlayerPrefs.GetInt("statistics_Untouchable", 0);
        gameStatistics.Wins = EncryptedPlayerPrefs.GetInt("statistics_Wins", 0);
    }


    #endregion

    #region Event Handlers

    /// <summary>
    /// Called by the Silvers setter before the field changes, so subscribers receive both the old
    /// and the new value.
    /// </summary>
    void OnCoinsSet(int oldVal, int newVal)
    {
        Delegate_SilverChange(oldVal, newVal);
        print("Changing coins to " + newVal);
    }

    /// <summary>
    /// Same pattern as OnCoinsSet, used by the Golds setter.
    /// </summary>
    void OnDiamondsSet(int oldVal, int newVal)
    {
        Delegate_GoldChange(oldVal, newVal);
        print("Changing diamonds to " + newVal);
    }

    void OnInfiniteFuelChange()
    {
    }

    void OnGainXP(int xpGained)
    {
    }

    void OnGainLevel(int newLevel)
    {
        print("Gained New Level ! (" + newLevel + ")");

    }

    /// <summary>
    /// Only a decrease sends the consume design event through GA.API; an increase is just printed.
    /// </summary>
    void OnFuelChange(int oldfuel, int newfuel)
    {
        print("Fuel was changed from " + oldfuel + " to " + newfuel);

        if(oldfuel > newfuel)
        {
            GA.API.Design.NewEvent("Player:Fuel:Consume");
        }
    }

    #endregion
}
