/*
 * Runs one currency's buy button together with its sliding confirmation window. Tapping the
 * currency icon, when the balance covers Price, asks the parent ShoppingCartManager to toggle this
 * item's confirmation. Yes spends through the manager and closes the buttons, and No only hides
 * the window. The window eases every frame toward targetLocation, which ShowConfirmMessege
 * switches between its rest position and that position shifted by OpenConfirmationXLocation on x.
 */
using UnityEngine;

public class ShoppingCartItem : MonoBehaviour {
    public enum buyCurrency {Silvers, Golds };
    public buyCurrency BuyCurrency;

    [SerializeField] tk2dUIItem YesButton;	
	[SerializeField] tk2dUIItem NoButton;
    [SerializeField] GameObject ConfirmationWindow;
    [SerializeField] tk2dUIItem CurrencyIcon;
    [SerializeField] float OpenConfirmationXLocation;


	ShoppingCartManager shoppingCartManager;

    public bool ButtonDisplayed { get; private set; }
    public bool ConfirmationDisplayed { get; private set; }

    public tk2dTextMesh PriceText;
    /// <summary>
    /// Set by ShoppingCartManager.LinkToCarComponent; the icon tap compares the matching balance
    /// against it.
    /// </summary>
    [HideInInspector]
    public int Price;

    Vector3 initialLocation;
    Vector3 targetLocation;
    Vector3 openLocation;
    Vector3 vel = Vector3.zero;
    [Range(0,3)]
    public float smoothTime = 0.3f;

	void Start () {
		shoppingCartManager = GetComponentInParent<ShoppingCartManager>();

        // Both locations come from the placement at start, so the window must sit at its closed
        // position in the scene.
        openLocation = ConfirmationWindow.transform.localPosition + new Vector3(OpenConfirmationXLocation, 0, 0);
        initialLocation = ConfirmationWindow.transform.localPosition;

        ShowConfirmMessege(false);
    }

	void NoButton_OnClick ()
	{
        ShowConfirmMessege(false);

        if (CommonUISoundEffects.instance != null)
            CommonUISoundEffects.instance.PlaySound(CommonUISoundEffects.UISounds.Tap);
	}

    void YesButton_OnClick()
	{
		if(BuyCurrency == buyCurrency.Silvers)
		{
			shoppingCartManager.BuyWithSilvers();
		}
        else if (BuyCurrency == buyCurrency.Golds)
        {
			shoppingCartManager.BuyWithGolds();
		}
		
		// Closing after the purchase also hides both confirmations and slides the buttons back.
		shoppingCartManager.CloseShoppingButtons();

        if (CommonUISoundEffects.instance != null)
            CommonUISoundEffects.instance.PlaySound(CommonUISoundEffects.UISounds.Tap);
	}

	void CurrencyIcon_OnClick ()
	{
        if (CanBuy())
        {
            if (BuyCurrency == buyCurrency.Golds)
            {
                shoppingCartManager.OnClickGold();
            }
            else if (BuyCurrency == buyCurrency.Silvers)
            {
                shoppingCartManager.OnClickSilvers();
            }

            if (CommonUISoundEffects.instance != null)
                CommonUISoundEffects.instance.PlaySound(CommonUISoundEffects.UISounds.Tap);
        }
	}
    /// <summary>
    /// An equal balance counts as enough: a Price of 30 with 30 golds returns true.
    /// </summary>
    bool CanBuy()
    {
        if (BuyCurrency == buyCurrency.Golds)
        {
            if (MetaGame.instance.Golds >= Price)
                return true;
            else
                return false;
        }
        else if (BuyCurrency == buyCurrency.Silvers)
        {
            if (MetaGame.instance.Silvers >= Price)
                return true;
            else
                return false;
        }
        else
            return false;
    }
    /// <summary>
    /// The Yes and No colliders are switched together with the target, so those buttons take taps
    /// only after display is set to true and stop as soon as it is set to false.
    /// </summary>
    public void ShowConfirmMessege(bool display)
    {
        if (display)
        {
            ConfirmationDisplayed = true;
            EnableColliders(true);
            targetLocation = openLocation;
        }
        else
        {
            ConfirmationDisplayed = false;
            EnableColliders(false);
            targetLocation = initialLocation;
        }
    }

    void EnableColliders(bool IsEnabled)
    {
        YesButton.gameObject.GetComponent<BoxCollider>().enabled = IsEnabled;
        NoButton.gameObject.GetComponent<BoxCollider>().enabled = IsEnabled;
    }

    void Update()
    {
        // SmoothDamp keeps its velocity in vel, so a target change in mid-slide reverses smoothly;
        // smoothTime is roughly the time it takes to arrive.
        ConfirmationWindow.transform.localPosition = Vector3.SmoothDamp(ConfirmationWindow.transform.localPosition, targetLocation, ref vel, smoothTime);
    }

	// Handlers are added on every enable, so the buttons answer again after OnDisable removed them.
	void OnEnable()
	{
		YesButton.OnClick += YesButton_OnClick;
		NoButton.OnClick += NoButton_OnClick;
        CurrencyIcon.OnClick += CurrencyIcon_OnClick;
	}

	void OnDisable()
	{
		YesButton.OnClick -= YesButton_OnClick;
		NoButton.OnClick -= NoButton_OnClick;
        CurrencyIcon.OnClick -= CurrencyIcon_OnClick;
	}
}
