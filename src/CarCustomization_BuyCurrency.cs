/*
 * A window listing the gold and silver prices of a component picked in an earlier window, where
 * the player chooses a currency. LinkToCarComponent stores the component and its index on the
 * customization manager. It then looks up that entry's price in the garage car asset and writes it
 * to both currency items, coloring each one by whether the balance covers it. While the window is
 * enabled, balance change events recolor the matching item. Clicking a currency passes that item's
 * price to the confirmation window that Awake finds in slot 3 of the manager's window list.
 */
using UnityEngine;

public class CarCustomization_BuyCurrency : CarCustomization
{
    public CarCustomization_CurrencyItem GoldButton;
    public CarCustomization_CurrencyItem SilverButton;

    private CarCustomization_BuyConfirmation BuyConfirmationWindow;
    private CarCustomization_TiersWindow tierWindow;

    private int price = 0;
    /// <summary>
    /// Green marks a price the current balance covers, and red marks one it does not.
    /// </summary>
    [SerializeField]
    private Color greenColor = Color.green;
    [SerializeField]
    private Color redColor = Color.red;

    void Awake()
    {
        // This depends on GarageManager existing before this Awake and on the manager's window
        // list keeping the confirmation window at index 3 and the tiers window at index 1.
        BuyConfirmationWindow = GarageManager.instance.
                                    CarCustomizationManager.CustomizationWindows[3].
                                    GetComponent<CarCustomization_BuyConfirmation>();

        tierWindow = GarageManager.instance.CarCustomizationManager.CustomizationWindows[1].GetComponent<CarCustomization_TiersWindow>();
    }

    void OnEnable()
    {
        // Lets the price colors follow balance changes while the window is visible.
        MetaGame.instance.Delegate_SilverChange += OnSilversChange;
        MetaGame.instance.Delegate_GoldChange += OnGoldChange;
    }

    void OnDisable()
    {
        MetaGame.instance.Delegate_SilverChange -= OnSilversChange;
        MetaGame.instance.Delegate_GoldChange -= OnGoldChange;
    }

    public void OnClickGold()
    {
        // The item's int Price is widened to float for the confirmation window.
        BuyConfirmationWindow.BuyWithGolds(GoldButton.Price);
    }

    public void OnClickSilvers()
    {
        BuyConfirmationWindow.BuyWithSilvers(SilverButton.Price);
    }

    private void OnGoldChange(int oldVal, int newVal)
    {
        // Only newVal matters. With Price 40, a gold balance dropping from 50 to 30 turns the text
        // red.
        GoldButton.PriceText.text = GoldButton.Price.ToString(); 
        if (newVal >= GoldButton.Price)
        {
            GoldButton.PriceText.color = greenColor;
        }
        else
        {
            GoldButton.PriceText.color = redColor;
        }
    }

    private void OnSilversChange(int oldVal, int newVal)
    {
        SilverButton.PriceText.text = SilverButton.Price.ToString();
        if (newVal >= SilverButton.Price)
        {
            SilverButton.PriceText.color = greenColor;
        }
        else
        {
            SilverButton.PriceText.color = redColor;
        }
    }

    // linked to last window's item. e.g. body component, wheel component, type
    public override void LinkToCarComponent(CarComponents comp, int type)
    {
        // save the component that is about to buy to the customization manager
        GarageManager.instance.CarCustomizationManager.linkedComponent = comp;
        // The type index is kept on the manager next to the component.
        GarageManager.instance.CarCustomizationManager.linkedComponentType = type;
        
        // the price of the component updates the price texts
        GarageCarComponents.Price carPrice = new GarageCarComponents.Price();
        // The price starts free, and every case below overwrites both currencies; unknown
        // components stay free.
        switch (comp)
        {
            case CarComponents.Carbody:
                // For bodies, type indexes CarPrices directly, so it must be within that array.
                carPrice.Silver = GarageManager.instance.GarageCarAsset.Bodies.CarPrices[type].Silver;
                carPrice.Gold = GarageManager.instance.GarageCarAsset.Bodies.CarPrices[type].Gold;
                break;
            case CarComponents.CarTexture:
                // The current car's body type picks the variation list; type indexes inside it.
                carPrice.Silver = GarageManager.instance.GarageCarAsset.Bodies.Types[GarageManager.instance.CurrentCar.Body.Type].VariationPrices[type].Silver;
                carPrice.Gold = GarageManager.instance.GarageCarAsset.Bodies.Types[GarageManager.instance.CurrentCar.Body.Type].VariationPrices[type].Gold;
                break;
            case CarComponents.Glove:
                carPrice.Silver = GarageManager.instance.GarageCarAsset.Gloves.Prices[type].Silver;
                carPrice.Gold = GarageManager.instance.GarageCarAsset.Gloves.Prices[type].Gold;
                break;
            case CarComponents.HiddenLight:
                carPrice.Silver = GarageManager.instance.GarageCarAsset.HiddenLights.Prices[type].Silver;
                carPrice.Gold = GarageManager.instance.GarageCarAsset.HiddenLights.Prices[type].Gold;
                break;
            case CarComponents.Skid:
                carPrice.Silver = GarageManager.instance.GarageCarAsset.Skids.Prices[type].Silver;
                carPrice.Gold = GarageManager.instance.GarageCarAsset.Skids.Prices[type].Gold;
                break;
            case CarComponents.TCore:
                carPrice.Silver = GarageManager.instance.GarageCarAsset.TCores.Prices[type].Silver;
                carPrice.Gold = GarageManager.instance.GarageCarAsset.TCores.Prices[type].Gold;
                break;
            case CarComponents.Wheel:
                // As with textures, wheel prices depend on the current car's body type, with type
                // indexing inside it.
                carPrice.Silver = GarageManager.instance.GarageCarAsset.Bodies.Types[GarageManager.instance.CurrentCar.Body.Type].WheelPrices[type].Silver;
                carPrice.Gold = GarageManager.instance.GarageCarAsset.Bodies.Types[GarageManager.instance.CurrentCar.Body.Type].WheelPrices[type].Gold;
                break;
            default:
                break;
        }
        // Storing the prices on the items lets CanBuy and the balance handlers compare against
        // them later.
        GoldButton.Price = carPrice.Gold;
        SilverButton.Price = carPrice.Silver;
        GoldButton.PriceText.text = carPrice.Gold.ToString();
        SilverButton.PriceText.text = carPrice.Silver.ToString();
        // Initial coloring is needed because the change handlers only run on later balance
        // changes.
        HaveEnoughCurrency(carPrice);
    }

    private void HaveEnoughCurrency(GarageCarComponents.Price price)
    {
        // The comparison is >=, so an exact balance is affordable: 100 silvers against a price of
        // 100 shows green.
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
}
