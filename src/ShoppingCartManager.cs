/*
 * Drives the purchase panel for one car component, with a gold and a silver ShoppingCartItem
 * sliding out over a background. LinkToCarComponent looks up both prices and fills the price
 * texts, and OpenShoppingButtons slides out only the buttons with a nonzero price. A confirmed
 * purchase deducts the balance in MetaGame and marks the component owned through GarageManager. It
 * then raises Delegate_OnConfirmBuy, which this class also handles to unlock the component. Update
 * eases the buttons, the background and the background sprite's scale toward targets that the
 * other methods only set.
 */
using UnityEngine;
using System;

public class ShoppingCartManager : MonoBehaviour {
	public ShoppingCartItem GoldButton , SilverButton;
    public Transform BackgroundTransform;
    public tk2dBaseSprite BackgroundSprite;

    public Vector3 BackgroundExpandPos;
    public Vector3 BackgroundExpandScale;

    public tk2dTextMesh OrText;

	[SerializeField] float initialXLocation;
	Vector3 initialLocation;
	Vector3 openLocation;

	/// <summary>
	/// GoldButtonTargetLocation belongs to GoldButton and DiamondButtonTargetLocation to
	/// SilverButton, as Start and Update show.
	/// </summary>
	Vector3 GoldButtonTargetLocation , DiamondButtonTargetLocation;
    Vector3 BackgroundTargetLocation;
	
	/// <summary>
	/// Each eased transform needs its own SmoothDamp velocity; sharing one would mix their motions.
	/// </summary>
	Vector3 vel = Vector3.zero;
    Vector3 vel2 = Vector3.zero;
    Vector3 vel3 = Vector3.zero;

    [Range(0,3)]
    [SerializeField] float smoothTime = 0.3f;

	public bool IsDisplayed { get; private set; }

    Vector3 originalExpandPos;
    Vector3 originalExpandScale;

    Vector3 scaleVel = Vector3.zero;
    Vector3 posVel = Vector3.zero;

    /// <summary>
    /// Stored by LinkToCarComponent and used when a purchase completes.
    /// </summary>
    CarComponents linkedComponent;
    int linkedComponentType;
    int price;

    SoundPlayer soundPlayer;

	void Start () {
		// The placed position of GoldButton is taken as the open x; the closed x lies
		// initialXLocation further along x.
		openLocation= GoldButton.transform.localPosition;
		
		initialLocation = openLocation + new Vector3(initialXLocation , 0 , 0);
		
		// The targets this writes are rebuilt on the next lines; what persists are the hidden
		// confirmations.
		CloseShoppingButtons();
        IsDisplayed = false;

        GoldButtonTargetLocation = new Vector3(initialLocation.x , GoldButton.transform.localPosition.y , GoldButton.transform.localPosition.z);
		DiamondButtonTargetLocation = new Vector3(initialLocation.x , SilverButton.transform.localPosition.y , SilverButton.transform.localPosition.z);
		GoldButton.transform.localPosition = GoldButtonTargetLocation;
		SilverButton.transform.localPosition = DiamondButtonTargetLocation;

        // The buttons and background snap straight to the closed x, so the panel does not slide in
        // on the first frames.
        BackgroundTargetLocation = new Vector3(initialLocation.x, BackgroundTransform.localPosition.y, BackgroundTransform.localPosition.z);
        BackgroundTransform.localPosition = BackgroundTargetLocation;

        soundPlayer = GetComponent<SoundPlayer>();

        // The rest scale and position of the background sprite, which Update returns to when no
        // confirmation is shown.
        originalExpandPos = BackgroundSprite.transform.localPosition;
        originalExpandScale = BackgroundSprite.scale;
	}

    /// <summary>
    /// Silver's confirmation is always hidden first, so at most one confirmation is open; a second
    /// tap on gold closes its own.
    /// </summary>
    public void OnClickGold()
    {
        SilverButton.ShowConfirmMessege(false);

        if (GoldButton.ConfirmationDisplayed)
        {
            GoldButton.ShowConfirmMessege(false);
        }
        else
        {
            GoldButton.ShowConfirmMessege(true);
        }
    }

    public void OnClickSilvers()
    {
        GoldButton.ShowConfirmMessege(false);

        if (SilverButton.ConfirmationDisplayed)
        {
            SilverButton.ShowConfirmMessege(false);
        }
        else
        {
            SilverButton.ShowConfirmMessege(true);
        }
    }

    public event ConfirmBuyDelegate Delegate_OnConfirmBuy;
	void OnEnable()
	{
        // Balance changes recolour the matching price text while the panel is enabled.
        MetaGame.instance.Delegate_SilverChange += new MetaGame.CoinsChangeDelegate(OnSilversChange);
        MetaGame.instance.Delegate_GoldChange += new MetaGame.DiamondsChangeDelegate(OnGoldChange);

        // Subscribing its own handler means the event always has at least one listener while
        // enabled, so updateCarComponent can raise it directly.
        Delegate_OnConfirmBuy += OnConfirmBuy;
	}
	void OnDisable()
	{
        MetaGame.instance.Delegate_SilverChange -= new MetaGame.CoinsChangeDelegate(OnSilversChange);
        MetaGame.instance.Delegate_GoldChange -= new MetaGame.DiamondsChangeDelegate(OnGoldChange);

        Delegate_OnConfirmBuy -= OnConfirmBuy;
	}

    [SerializeField] Color greenColor = Color.green;
    [SerializeField] Color redColor = Color.red;
    /// <summary>
    /// newVal is the new balance: with a price of 50, a balance of 40 turns the text red and 50
    /// turns it green.
    /// </summary>
    void OnGoldChange(int oldVal, int newVal)
    {
        GoldButton.PriceText.text = GoldButton.Price.ToString();

        if (newVal >= GoldButton.Price)
            GoldButton.PriceText.color = greenColor;
        else
            GoldButton.PriceText.color = redColor;
    }

    void OnSilversChange(int oldVal, int newVal)
    {
        SilverButton.PriceText.text = SilverButton.Price.ToString();

        if (newVal >= SilverButton.Price)
            SilverButton.PriceText.color = greenColor;
        else
            SilverButton.PriceText.color = redColor;
    }



    /// <summary>
    /// The balance check happens earlier, in ShoppingCartItem.CanBuy, before the confirmation can
    /// open.
    /// </summary>
    public void BuyWithSilvers()
    {
        MetaGame.instance.Silvers -= SilverButton.Price;
        updateCarComponent();
        
    }

    public void BuyWithGolds()
    {
        MetaGame.instance.Golds -= GoldButton.Price;
        updateCarComponent();
       
    }

    /// <summary>
    /// Plays the optional purchase sound, marks the linked component owned, refreshes the current
    /// car and notifies listeners, in that order.
    /// </summary>
    void updateCarComponent()
    {

        if (soundPlayer)
        {
            soundPlayer.Play(true);
        }
       


        GarageManager.instance.SetComponentPossesion(linkedComponent, linkedComponentType, true);
        GarageManager.instance.CurrentCar.UpdateCarComponents();
        Delegate_OnConfirmBuy(linkedComponent, linkedComponentType);
    }

	/// <summary>
	/// The enum is crossed relative to the button moved: Golds moves SilverButton and Silvers moves
	/// GoldButton. The background opens whenever any button opens, but it closes only when both
	/// button targets sit at the closed x within Epsilon.
	/// </summary>
	void SetButtonLocation(ShoppingCartItem.buyCurrency whichButton , bool open)
	{

        switch (whichButton)
        {
            case ShoppingCartItem.buyCurrency.Golds:
                if (open)
                    DiamondButtonTargetLocation.x = openLocation.x;
                else
                    DiamondButtonTargetLocation.x = initialLocation.x;

                break;
            case ShoppingCartItem.buyCurrency.Silvers:
                if (open)
                    GoldButtonTargetLocation.x = openLocation.x;
                else
                    GoldButtonTargetLocation.x = initialLocation.x;

                break;
        }



        if(open)
        {
            BackgroundTargetLocation.x = openLocation.x;            
        }
        else
        {
            if (Mathf.Abs(DiamondButtonTargetLocation.x - initialLocation.x) <= Mathf.Epsilon &&
                Mathf.Abs(GoldButtonTargetLocation.x - initialLocation.x) <= Mathf.Epsilon)
            {
                BackgroundTargetLocation.x = initialLocation.x;
            }
        }
	}

	/// <summary>
	/// Every frame each transform eases toward its target, so the other methods only need to change
	/// the targets.
	/// </summary>
	void Update () {
		GoldButton.transform.localPosition = Vector3.SmoothDamp(GoldButton.transform.localPosition , GoldButtonTargetLocation , ref vel , smoothTime);
		SilverButton.transform.localPosition = Vector3.SmoothDamp(SilverButton.transform.localPosition , DiamondButtonTargetLocation , ref vel2 , smoothTime);
        BackgroundTransform.localPosition = Vector3.SmoothDamp(BackgroundTransform.localPosition, BackgroundTargetLocation, ref vel3, smoothTime);

        if (SilverButton.ConfirmationDisplayed || GoldButton.ConfirmationDisplayed)
        {
            // The background sprite grows while either confirmation is shown, borrowing
            // SilverButton's smoothTime.
            BackgroundSprite.scale = Vector3.SmoothDamp(BackgroundSprite.scale, BackgroundExpandScale, ref scaleVel, SilverButton.smoothTime);
            BackgroundSprite.transform.localPosition = Vector3.SmoothDamp(BackgroundSprite.transform.localPosition, BackgroundExpandPos, ref posVel, SilverButton.smoothTime);
        }
        else
        {
            BackgroundSprite.scale = Vector3.SmoothDamp(BackgroundSprite.scale, originalExpandScale, ref scaleVel, SilverButton.smoothTime);
            BackgroundSprite.transform.localPosition = Vector3.SmoothDamp(BackgroundSprite.transform.localPosition, originalExpandPos, ref posVel, SilverButton.smoothTime);
        }
	}

    void OnConfirmBuy(CarComponents comp, int compType)
    {
        GarageManager.instance.OnUnlockCarComponent(comp, compType);
    }

	/// <summary>
	/// Trace: the first call closes GoldButton but may leave the background out if SilverButton's
	/// target is still open. The second call closes SilverButton, finds both closed and brings the
	/// background back.
	/// </summary>
	public void CloseShoppingButtons()
	{
		SetButtonLocation(ShoppingCartItem.buyCurrency.Silvers , false);
		SetButtonLocation(ShoppingCartItem.buyCurrency.Golds , false);

        GoldButton.ShowConfirmMessege(false);
        SilverButton.ShowConfirmMessege(false);
		

	}
    public delegate void ConfirmBuyDelegate(CarComponents comp, int comptype);
    /// <summary>
    /// Prices come from GarageCarAsset by component kind, with type as the index into the matching
    /// list. A kind that no case matches leaves both prices at 0, so OpenShoppingButtons shows
    /// neither button.
    /// </summary>
    public void LinkToCarComponent(CarComponents comp , int type)
    {
        linkedComponent = comp;
        linkedComponentType = type;

        // Starts from a new price, so the asset's values are not changed and a part's tier needs
        // no body price at its index; each case then overwrites both amounts.
        GarageCarComponents.Price PriceData= new GarageCarComponents.Price();
        switch (comp)
        {
            case CarComponents.Carbody:

                PriceData.Silver = GarageManager.instance.GarageCarAsset.Bodies.CarPrices[type].Silver;
                PriceData.Gold = GarageManager.instance.GarageCarAsset.Bodies.CarPrices[type].Gold;
                break;
            case CarComponents.CarTexture:
                // The current car's body type picks the list; the index picks the entry inside it.
                PriceData.Silver = GarageManager.instance.GarageCarAsset.Bodies.Types[GarageManager.instance.CurrentCar.Body.Type].VariationPrices[type].Silver;
                PriceData.Gold = GarageManager.instance.GarageCarAsset.Bodies.Types[GarageManager.instance.CurrentCar.Body.Type].VariationPrices[type].Gold;
                break;
            case CarComponents.Glove:
                
                PriceData.Silver = GarageManager.instance.GarageCarAsset.Gloves.Prices[type].Silver;
                PriceData.Gold = GarageManager.instance.GarageCarAsset.Gloves.Prices[type].Gold;
                break;
            case CarComponents.HiddenLight:
                PriceData.Silver = GarageManager.instance.GarageCarAsset.HiddenLights.Prices[type].Silver;
                PriceData.Gold = GarageManager.instance.GarageCarAsset.HiddenLights.Prices[type].Gold;
                break;
            case CarComponents.Skid:
                PriceData.Silver = GarageManager.instance.GarageCarAsset.Skids.Prices[type].Silver;
                PriceData.Gold = GarageManager.instance.GarageCarAsset.Skids.Prices[type].Gold;
                break;
            case CarComponents.TCore:
                PriceData.Silver = GarageManager.instance.GarageCarAsset.TCores.Prices[type].Silver;
                PriceData.Gold = GarageManager.instance.GarageCarAsset.TCores.Prices[type].Gold;
                break;
            case CarComponents.Wheel:
                PriceData.Silver = GarageManager.instance.GarageCarAsset.Bodies.Types[GarageManager.instance.CurrentCar.Body.Type].WheelPrices[type].Silver;
                PriceData.Gold = GarageManager.instance.GarageCarAsset.Bodies.Types[GarageManager.instance.CurrentCar.Body.Type].WheelPrices[type].Gold;
                break;
        }
        

        // Prices go into the items, where CanBuy and the balance-change handlers read them.
        GoldButton.Price = PriceData.Gold;
        SilverButton.Price = PriceData.Silver;

        GoldButton.PriceText.text = PriceData.Gold.ToString();
        SilverButton.PriceText.text = PriceData.Silver.ToString();

        HaveEnoughCurrency(PriceData);
    }

    /// <summary>
    /// Colours each price text green when the current balance covers it and red otherwise.
    /// </summary>
    void HaveEnoughCurrency(GarageCarComponents.Price price)
    {
       
        if (MetaGame.instance.Silvers >= price.Silver)
        {
            SilverButton.PriceText.color = greenColor;
        }
        else
        {
            SilverButton.PriceText.color = redColor;
        }
        if (MetaGame.instance.Golds >= price.Gold)
        {
            GoldButton.PriceText.color = greenColor;
        }
        else
        {
            GoldButton.PriceText.color = redColor;
            
        }

    }
    

    /// <summary>
    /// Example: a gold price of 0 and a silver price of 120 keeps GoldButton closed and slides
    /// SilverButton and the background out.
    /// </summary>
    public void OpenShoppingButtons(bool display)
    {
        IsDisplayed = display;

        if (display)
        {
            if (GoldButton.Price > 0)
                SetButtonLocation(ShoppingCartItem.buyCurrency.Silvers, true);
            else
                SetButtonLocation(ShoppingCartItem.buyCurrency.Silvers, false);

            if (SilverButton.Price > 0)
                SetButtonLocation(ShoppingCartItem.buyCurrency.Golds, true);
            else
                SetButtonLocation(ShoppingCartItem.buyCurrency.Golds, false);
        }
        else
        {
            CloseShoppingButtons();
        }
    }
}
