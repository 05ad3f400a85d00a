/*
 * A purchase confirmation popup that shows a price with a coin icon and text colors for the chosen
 * currency. BuyWithSilvers or BuyWithGolds opens it and records which currency is pending. A
 * confirm click subtracts the shown price from that balance and asks the customization manager to
 * update the car component. OnConfirmBuy unlocks the component through GarageManager and then
 * changes windows: a car body reopens the main customization window, and anything else closes this
 * window and the one before it. Button and delegate handlers stay attached only while the popup is
 * enabled.
 */
using UnityEngine;

public class CarCustomization_BuyConfirmation : CarCustomization
{
    public delegate void ConfirmBuyDelegate(CarComponents comp, int comptype);

    public ConfirmBuyDelegate Delegate_OnConfirmBuy;

    public tk2dBaseSprite CurrencyIcon;

    public tk2dTextMesh price;

    public tk2dUIItem ConfirmBuyButton;
    public tk2dUIItem CancelBuyButton;

    /// <summary>
    /// Set by the last BuyWithSilvers or BuyWithGolds call. The confirm handler deducts only when
    /// this is Silvers or Golds.
    /// </summary>
    private ShoppingCartItem.buyCurrency BuyCurrency;

    /// <summary>
    /// Each currency has a pair of colors, assigned to the price text mesh's color and color2.
    /// </summary>
    [SerializeField]
    private Color GoldCoinColor1 = Color.green;

    [SerializeField]
    private Color GoldCoinColor2 = Color.green;

    [SerializeField]
    private Color SilverCoinColor1 = Color.red;

    [SerializeField]
    private Color SilverCoinColor2 = Color.red;

    void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so toggling the window never leaves
        // duplicate subscriptions behind.
        ConfirmBuyButton.OnClick += ConfirmBuyButton_OnClick;
        CancelBuyButton.OnClick += CancelBuyButton_OnClick;
        // OnConfirmBuy is one subscriber of the delegate, and only while this window is enabled.
        Delegate_OnConfirmBuy += OnConfirmBuy;
    }

    void OnDisable()
    {
        ConfirmBuyButton.OnClick -= ConfirmBuyButton_OnClick;
        CancelBuyButton.OnClick -= CancelBuyButton_OnClick;
        Delegate_OnConfirmBuy -= OnConfirmBuy;
    }

    // update logic for buying
    private void ConfirmBuyButton_OnClick()
    {
        switch (BuyCurrency)
        {
            case ShoppingCartItem.buyCurrency.Silvers:
                // The price goes back into the balance as an integer parsed from the displayed
                // text. For example, text "150" with 500 silvers leaves 350.
                MetaGame.instance.Silvers -= int.Parse(price.text.ToString());
                break;
            case ShoppingCartItem.buyCurrency.Golds: MetaGame.instance.Golds -= int.Parse(price.text.ToString()); break;
            default:
                break;
        }
        // Runs after the deduction for either currency, and also when neither case matched.
        GarageManager.instance.CarCustomizationManager.updateCarComponent();
    }

    private void CancelBuyButton_OnClick()
    {
        GoBack();
    }

    public void OnConfirmBuy(CarComponents comp, int compType)
    {
        // The component is unlocked before any window change.
        GarageManager.instance.OnUnlockCarComponent(comp, compType);

        // for body only: if car body got bought, the car model changed so the window need to be refresh and load
        if (comp == CarComponents.Carbody)
        {
            // texture variarion, wheel set and body type are re-create when instantiate car model,
            // so no need to set them, only need to go to main window
            GarageManager.instance.CarCustomizationManager.tryToBuyCar = false;
			// The return skips the GoBack calls below, so buying a body goes straight to the main
			// window.
			GarageManager.instance.CarCustomizationManager.ShowCustomizationWindow();
			return;
        }
        // Closes this popup and then the window that opened it.
        GoBack();
        PreviousWindow.GoBack();
    }

    public void BuyWithSilvers(float price)
    {
        // The popup is shown first, then filled in.
        this.Show();
        this.price.color = SilverCoinColor1;
        this.price.color2 = SilverCoinColor2;
        CurrencyIcon.SetSprite("silver_coinx1");
        // The float price becomes the text that the confirm handler later parses back.
        this.price.text = price.ToString();
        BuyCurrency = ShoppingCartItem.buyCurrency.Silvers;
    }

    public void BuyWithGolds(float price)
    {
        this.Show();
        this.price.color = GoldCoinColor1;
        this.price.color2 = GoldCoinColor2;
        CurrencyIcon.SetSprite("gold_coinx1");
        this.price.text = price.ToString();
        BuyCurrency = ShoppingCartItem.buyCurrency.Golds;
    }
}
