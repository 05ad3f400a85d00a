/*
 * Regenerates fuel over time. The static refillingTimer counts down to the next unit while
 * MetaGame.Fuel is below CurrentMaxFuel, and the clipped bar shows a fifth of its width per unit.
 * Start credits the time since OnDestroy saved a timestamp, and resuming from pause credits the
 * time away. Both go through CalculateRemainingFuel. Fuel changes return through
 * Delegate_FuelChange, which redraws the bar and resets the timer at full. The fuel button opens
 * the buy window unless fuel is infinite.
 */
using System;
using System.Globalization;
using UnityEngine;

public class Fuel : MonoBehaviour
{
    [SerializeField]
    private tk2dUIItem	FuelButton;
	[SerializeField]
	private GameObject FuelIcon;
    [SerializeField]
    private tk2dClippedSprite fillingBar;
    private static float refillingTimer;
    public static float TimeleftToRefill {
        get{ return refillingTimer; }
    }
    private DashProgressBar dashProgressBar;
    /// <summary>
    /// The clip width is the visible fraction of the bar: 3 fuel gives 3 / 5 = 0.6.
    /// </summary>
    public float Progress {
		get { return fillingBar.ClipRect.width; }
		set { fillingBar.ClipRect = new Rect (fillingBar.ClipRect.x, fillingBar.ClipRect.y,
		                                     value, fillingBar.ClipRect.height); }
	}
    void OnEnable() {
		Progress = MetaGame.instance.Fuel / 5f;
        FuelButton.OnClick += FuelButton_OnClick;
        MetaGame.instance.Delegate_FuelChange += OnFuelChange;
    }

    void OnDisable() {
        FuelButton.OnClick -= FuelButton_OnClick;
        MetaGame.instance.Delegate_FuelChange -= OnFuelChange;
    }

    void FuelButton_OnClick() {
        GarageManager.instance.TutorialManager.SpecialColliderPressed(false);
        if (!MetaGame.instance.InfiniteFuel)
            GarageManager.instance.ShowBuyFuelWindow(true);
        if(CommonUISoundEffects.instance != null)     CommonUISoundEffects.instance.PlaySound(CommonUISoundEffects.UISounds.Tap);

    }
     void Start()
     {
         DateTime savedTime;
         // With no saved timestamp the default is now, so the difference is about zero and nothing
         // is credited. Both write and parse use InvariantCulture, so the formats match.
         savedTime = DateTime.Parse(EncryptedPlayerPrefs.GetString("lastFuelTimeStamp", DateTime.Now.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
         TimeSpan diff = DateTime.Now - savedTime;
         CalculateRemainingFuel((float)diff.TotalSeconds);
     }
     /// <summary>
     /// Example with a refill time of 300 and a saved timer of 100, after 750 s away. The first
     /// unit comes at 100, leaving 650, and the loop adds two more, leaving 50. The timer is now 0,
     /// so it becomes 300 - 50 = 250. After only 40 s away the timer simply drops to 60.
     /// </summary>
     void CalculateRemainingFuel(float diffSeconds)
     {
         refillingTimer = EncryptedPlayerPrefs.GetFloat("fuelLastRefillTimer", MetaGame.FUEL_REFILL_TIME);
         if (diffSeconds >= refillingTimer)
         {
             MetaGame.instance.Fuel++;
             diffSeconds -= refillingTimer;
             refillingTimer = 0;
         }
         while (diffSeconds >= MetaGame.FUEL_REFILL_TIME) {
             diffSeconds -= MetaGame.FUEL_REFILL_TIME;
             MetaGame.instance.Fuel++;
         }
         // At maximum the timer is held at a full wait instead of carrying the leftover seconds.
         if (MetaGame.instance.Fuel != MetaGame.instance.CurrentMaxFuel)
         {
             if (diffSeconds < refillingTimer)
             {
                 refillingTimer -= diffSeconds;
             }
             else
             {
                 refillingTimer = MetaGame.FUEL_REFILL_TIME - diffSeconds;
             }
         }
         else
         {
             refillingTimer = MetaGame.FUEL_REFILL_TIME;
         }
     }
     DateTime lastTime;
     void OnApplicationPause(bool pauseStatus)
     {
         if (pauseStatus == true)
         {
             // Only the resume branch reads lastTime; a resume with no pause before it (lastTime
             // still DateTime's default) has no time away to credit.
             lastTime = DateTime.Now;
             // The timer is saved on pause so a restart during the pause resumes from it.
             EncryptedPlayerPrefs.SetFloat("fuelLastRefillTimer", refillingTimer);
         }
         else if (lastTime != default(DateTime))
         {
             TimeSpan diff = DateTime.Now - lastTime;
             GameTools.Print("totalSEC" + diff.TotalSeconds.ToString());
             // Resuming credits every second spent paused, the same way Start credits time since
             // the last session.
             CalculateRemainingFuel((float)diff.TotalSeconds);
         }
     }

     void OnFuelChange(int oldfuel,int newfuel) {
         // Reaching maximum resets the countdown, so the next regeneration after spending fuel
         // waits a full interval.
         if (newfuel == MetaGame.instance.CurrentMaxFuel)
             refillingTimer = MetaGame.FUEL_REFILL_TIME;
            Progress = newfuel / 5f;
     }
    void Update() {
        // The countdown only runs below maximum. At zero it restarts at a full interval and grants
        // one unit. The arrow keys, read through GameInfo, change fuel by one.
        if (MetaGame.instance.Fuel < MetaGame.instance.CurrentMaxFuel)
        {
            refillingTimer -= Time.deltaTime;
            if (refillingTimer <= 0f) {
                refillingTimer = MetaGame.FUEL_REFILL_TIME;
                MetaGame.instance.Fuel += 1;
            }
        }
        if(GameInfo.GetKeyDown(KeyCode.LeftArrow))
            MetaGame.instance.Fuel --;
        if(GameInfo.GetKeyDown(KeyCode.RightArrow))
            MetaGame.instance.Fuel ++;
    }
     
    internal void PurchaseInfiniteFuel() {
        MetaGame.instance.Fuel = MetaGame.instance.CurrentMaxFuel;
    }

    //Call this method to make upgrade animation
    public void UpgradeFuel()
    {
        // The chained assignment sets CurrentMaxFuel to UPGRADEDMAXFUEL, then sets Fuel to that
        // same value.
        MetaGame.instance.Fuel = MetaGame.instance.CurrentMaxFuel = MetaGame.UPGRADEDMAXFUEL;
		print (MetaGame.instance.Fuel);
		OpenFuelUpgrade ();
    }

	void OpenFuelUpgrade() {
		float iconPosition = 0.45f;

		// Slides the fuel icon to local x 0.45 over half a second.
		iTween.MoveTo(FuelIcon,iTween.Hash(
			"islocal",true,
			"x",iconPosition,
			"easetype",iTween.EaseType.easeInCubic,
			"time",0.5f));
	}

	void OnDestroy() {
		// These two values are what Start and CalculateRemainingFuel read back in the next
		// session.
		EncryptedPlayerPrefs.SetString("lastFuelTimeStamp", DateTime.Now.ToString(CultureInfo.InvariantCulture));
		EncryptedPlayerPrefs.SetFloat("fuelLastRefillTimer",refillingTimer);
	}

}
