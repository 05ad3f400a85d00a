/*
 * Drives the buy-fuel popup: the fuel gauge, the refill timer, and the ways to refill. The gauge
 * is drawn by clipping sprite widths: Fuel/5 for the filled bar, plus a blinking 0.2 segment for
 * the next unit while the tank is below MAXFUEL. Refilling by gold or silver shows a yes/no prompt
 * whose confirm callback, FillTank, reads the buywithGold flag set by the button that opened the
 * prompt. A finished rewarded video also fills the tank. Button states are refreshed on enable, on
 * start and on every fuel-change event, while the timer and gauge are also redrawn every frame.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
using UnityEngine.Advertisements;

public class BuyFuelWindow : MonoBehaviour {

    public int FuelGolds;					// the number of gold for fuel

    public int FuelSilvers; // the number of silvers for fuel

    [SerializeField]
    private tk2dClippedSprite blinkingBar;
    [SerializeField]
    private tk2dClippedSprite fuelBar;

    [SerializeField]
    private GameObject fuelBackground;

    
    public tk2dTextMesh Timer;				// used to show the time left to full fuel
    public tk2dTextMesh TimerLabel;			// the label used for the timer
    
    public tk2dUIItem InfiniteFuelButton;	// the buy button for the infinite fuel option
    public tk2dUIItem FreebiesButton;	// the freebies button
    public tk2dUIItem BackGround;			// used to close the window when clicked outside
    
    public GameObject FuelCurrencyWindow;	// used to show the gold/silver option for gas
    public tk2dUIItem BuyWithGoldButton;	// the buying fuel using gold button
    public tk2dUIItem BuyWithSilverButton;// the buying fuel using silvers button
    /// <summary>
    /// Not used by GrayoutUIItem, which declares its own local alpha.
    /// </summary>
    private float alpha;
    /// <summary>
    /// Set by the gold or silver button before the confirmation appears; FillTank reads it later to
    /// know which currency to charge.
    /// </summary>
    private bool buywithGold;
    /// <summary>
    /// Tracks whether the gold/silver sub-window is showing, so Back can close it before the whole
    /// popup.
    /// </summary>
    bool CurrenyWindowOpened;
	
	public float Progress
	{
		get
		{
			// The clip width is the gauge fill fraction, e.g. 0.6 shows 60% of the bar.
			return fuelBar.ClipRect.width;
		}
        set
        {
            // Only the width changes, so the bar grows from its fixed left edge.
            fuelBar.ClipRect = new Rect(fuelBar.ClipRect.x, fuelBar.ClipRect.y, value, fuelBar.ClipRect.height);
        }
	}
	
    public float BlinkingProgress
    {
        get
        {
            return blinkingBar.ClipRect.width;
        }
        set
        {
            blinkingBar.ClipRect = new Rect(blinkingBar.ClipRect.x, blinkingBar.ClipRect.y, value, blinkingBar.ClipRect.height);
        }
    }


	// Use this for initialization
	void OnEnable () {
		BackGround.OnClick += BackGround_OnClick;
		MetaGame.instance.Delegate_FuelChange += OnFuelChange;
		UpdateBuyFuelWindow();
		Timer.text = GameTools.FormatSecondsToMinutes(Fuel.TimeleftToRefill);
        // Set here as well as in Update so the first drawn frame already shows the current fuel,
        // e.g. Fuel 3 → 3/5f = 0.6.
        Progress = MetaGame.instance.Fuel/5f;
        BlinkingProgress = Progress;
		InfiniteFuelButton.OnClick +=InfiniteFuelButton_OnClick;
		FreebiesButton.OnClick +=FreebiesButton_OnClick;
		BuyWithGoldButton.OnClick +=BuyWithGoldButton_OnClick;
		BuyWithSilverButton.OnClick +=BuyWithSilverButton_OnClick;
	}

	void FreebiesButton_OnClick ()
	{
		GarageManager.instance.MessegeWindow.ShowYesNoMessege(GarageManager.instance.GetWordByID(225), CurrencyType.none, -1, WatchVideoForRefuel);
	}
	
	private void WatchVideoForRefuel()
	{
		// If no ad is ready the call does nothing and the tank stays as it is.
		if (Advertisement.IsReady())
		{
			GameTools.Print("Show Unity Ads");
			Advertisement.Show("rewardedVideoZone", new ShowOptions {
			pause = true,
			resultCallback = result => {
				// Only a fully watched video refills; skipped or failed results give nothing.
				if (result == ShowResult.Finished) {
					FillTankUsingRewardedVideo();
				}
				}
			});
		}
	}
	
	void BuyWithSilverButton_OnClick ()
	{
		buywithGold = false;
		// With enough silver the confirm prompt offers FillTank; otherwise an OK message shows the
		// price and nothing is charged.
		if (MetaGame.instance.Silvers >= FuelSilvers)
		{
			GarageManager.instance.MessegeWindow.ShowYesNoMessege(GarageManager.instance.GetWordByID(51), CurrencyType.Silvers, FuelSilvers, FillTank);	
		}
		else
		{
			GarageManager.instance.MessegeWindow.ShowOkMessege(string.Format(GarageManager.instance.GetWordByID(50)), CurrencyType.Silvers, FuelSilvers);
		}
	}
	
	void BuyWithGoldButton_OnClick ()
	{
		buywithGold = true;
		if (MetaGame.instance.Golds >= FuelGolds)
		{
			GarageManager.instance.MessegeWindow.ShowYesNoMessege(GarageManager.instance.GetWordByID(51), CurrencyType.Golds, FuelGolds, FillTank);	
		}
		else
		{
			GarageManager.instance.MessegeWindow.ShowOkMessege(string.Format(GarageManager.instance.GetWordByID(50)), CurrencyType.Golds, FuelGolds);
		}
	}
	
	void InfiniteFuelButton_OnClick ()
	{
		GarageManager.instance.MessegeWindow.ShowYesNoMessege(GarageManager.instance.GetWordByID(224), CurrencyType.none, -1, GoToStore);	
	}
	
	void GoToStore ()
	{
		GarageManager.instance.ShowBuyFuelWindow(false);
		GarageManager.instance.ShowStorePopUp(true);
	}
	
	void FillTankButton_OnClick ()
	{
		FuelCurrencyWindow.SetActive(true);
		CurrenyWindowOpened = true;
		if (CommonUISoundEffects.instance != null)
			CommonUISoundEffects.instance.PlaySound(CommonUISoundEffects.UISounds.Tap);
	}

	void BackGround_OnClick ()
	{
	    GarageManager.instance.ShowBuyFuelWindow(false);
	}

	void OnDisable () {
		MetaGame.instance.Delegate_FuelChange -= OnFuelChange;
		BackGround.OnClick -= BackGround_OnClick;
		InfiniteFuelButton.OnClick -=InfiniteFuelButton_OnClick;
		FreebiesButton.OnClick -=FreebiesButton_OnClick;
		BuyWithGoldButton.OnClick -=BuyWithGoldButton_OnClick;
		BuyWithSilverButton.OnClick -=BuyWithSilverButton_OnClick;
	}

	void Awake()
	{
	}
	
	void Start () {
		UpdateBuyFuelWindow();
	}

    void RefillFuelBlinking()
    {
        if (MetaGame.instance.Fuel < MetaGame.MAXFUEL)
        {
            // The blinking segment extends one unit (0.2 of the bar) past the current fill, e.g.
            // 0.6 → 0.8.
            BlinkingProgress = Progress + .2f;
            Color clr = blinkingBar.color;
            // cos(Time.time*5) repeats about every 1.26 s, and its -1..1 range is passed to
            // MapValueToRange with the bounds 0 and 0.5, so the alpha pulses between those values.
            clr.a = GameTools.MapValueToRange(Mathf.Cos(Time.time * 5) , -1, 1, 0, .5f);
            blinkingBar.color = clr;
        }
    }

    void GrayoutUIItem(tk2dUIItem item, bool grayout)
    {
        float alpha = 1.0f;
        if (grayout) alpha = 0.4f;
        // Covers every sprite under the button, including nested ones; only alpha changes, RGB is
        // kept.
        tk2dBaseSprite[] bases = item.GetComponentsInChildren<tk2dBaseSprite>();
        foreach(tk2dBaseSprite myitem in bases)
        {
            myitem.color = new Color(myitem.color.r, myitem.color.g, myitem.color.b, alpha);
           
        }
    }
	
    // this method should be called using events
    void UpdateBuyFuelWindow ()
    {
        // With infinite fuel, both buy options lose their colliders and are dimmed to alpha 0.4.
        if (MetaGame.instance.InfiniteFuel)
        {
            InfiniteFuelButton.GetComponent<BoxCollider>().enabled = false;
            FreebiesButton.GetComponent<BoxCollider>().enabled = false;
            GrayoutUIItem(InfiniteFuelButton, true);
            GrayoutUIItem(FreebiesButton, true);
        }
        else
        {
            InfiniteFuelButton.GetComponent<BoxCollider>().enabled = true;
            FreebiesButton.GetComponent<BoxCollider>().enabled = true;
            GrayoutUIItem(InfiniteFuelButton, false);
            GrayoutUIItem(FreebiesButton, false);
        }
        // Below CurrentMaxFuel the timer is shown and freebies stay clickable unless fuel is
        // infinite; at full tank both timer and freebies are turned off.
        if (MetaGame.instance.Fuel < MetaGame.instance.CurrentMaxFuel)
        {
            Timer.gameObject.SetActive(true);
            TimerLabel.gameObject.SetActive(true);
            FreebiesButton.GetComponent<BoxCollider>().enabled = !MetaGame.instance.InfiniteFuel;
        }
        else
        {
            Timer.gameObject.SetActive(false);
            TimerLabel.gameObject.SetActive(false);
            FreebiesButton.GetComponent<BoxCollider>().enabled = false;
            GrayoutUIItem(FreebiesButton, true);
        }
    }
	
	void FillTankUsingRewardedVideo()
	{
		FuelCurrencyWindow.SetActive(false);
		CurrenyWindowOpened = false;
		// Sets fuel to MAXFUEL regardless of the current amount; no currency is charged on this
		// path.
		MetaGame.instance.Fuel = MetaGame.MAXFUEL;
		UpdateBuyFuelWindow();
	}
	

	
	void FillTank ()
	{
	   // The currency charged depends on the flag last set by BuyWithGoldButton_OnClick or
	   // BuyWithSilverButton_OnClick.
	   if (buywithGold)
		   MetaGame.instance.Golds -= FuelGolds;
	   else 
	   	   MetaGame.instance.Silvers -= FuelSilvers;
		
		FuelCurrencyWindow.SetActive(false);
		CurrenyWindowOpened = false;
		MetaGame.instance.Fuel = MetaGame.MAXFUEL;
		UpdateBuyFuelWindow();
	}
	
	void BuyFuel ()
	{
		// Charges FuelGolds for a single unit of fuel, not a full tank.
		MetaGame.instance.Golds -= FuelGolds;
		MetaGame.instance.Fuel++;
		UpdateBuyFuelWindow();
	}

	
	// these are updated by the propertes userProfile without events
	void Update () {
        RefillFuelBlinking();
        // The label is reassigned every frame, so it picks up a language change without an event.
        TimerLabel.text = GarageManager.instance.GetWordByID(48);
		Timer.text = GameTools.FormatSecondsToMinutes(Fuel.TimeleftToRefill);
        Progress = MetaGame.instance.Fuel/5f;
    }
	
	private void OnFuelChange (int oldfuel, int newfuel)
	{
        // Called by MetaGame's fuel-change delegate; refreshes the button states and timer
        // visibility that Update does not touch.
        Progress = MetaGame.instance.Fuel / 5f;
        UpdateBuyFuelWindow();
	}
	
	// false indicates that it was triggired using the button, true indicates androidback
    public void Back(bool forceBack = false){
		// A forced back closes the message, the currency sub-window and the popup at once, and
		// clears the flag.
		if (forceBack)
		{
			GarageManager.instance.ShowMessegeWindow(false);
			FuelCurrencyWindow.SetActive(false);
			CurrenyWindowOpened = false;
			GarageManager.instance.ShowBuyFuelWindow(false);
			return;
		}
		// A normal back closes the currency sub-window first and the popup only on the next press.
		if (CurrenyWindowOpened)
		{
			FuelCurrencyWindow.SetActive(false);
			CurrenyWindowOpened = false;		
		}
		else
		{
			GarageManager.instance.ShowBuyFuelWindow(false);
		}
	}
}
