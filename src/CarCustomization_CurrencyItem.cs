/*
 * One currency option button. A tap on its icon checks the player's balance of its currency
 * against Price. If the balance is enough, the tap is forwarded to the buy-currency window's gold
 * or silver handler and the tap sound plays. Price is hidden in the inspector and set by code.
 */
using UnityEngine;

public class CarCustomization_CurrencyItem : MonoBehaviour
{
    public ShoppingCartItem.buyCurrency BuyCurrency;
    public CarCustomization_BuyCurrency BuyCurrencyWindow;
    public tk2dTextMesh PriceText;

    [HideInInspector]
    public int Price;

    [SerializeField]
    private tk2dUIItem CurrencyIcon;

    void OnEnable()
    {
        CurrencyIcon.OnClick += CurrencyIcon_OnClick;
    }

    void OnDisable()
    {
        CurrencyIcon.OnClick -= CurrencyIcon_OnClick;
    }

    private void CurrencyIcon_OnClick()
    {
        // When the price is not affordable the tap does nothing at all, with no sound.
        if (CanBuy())
        {
            if (BuyCurrency == ShoppingCartItem.buyCurrency.Golds)
            {
                BuyCurrencyWindow.OnClickGold();
            }
            else if (BuyCurrency == ShoppingCartItem.buyCurrency.Silvers)
            {
                BuyCurrencyWindow.OnClickSilvers();
            }

            // The sound singleton may be absent, so it is checked before use.
            if (CommonUISoundEffects.instance != null)
                CommonUISoundEffects.instance.PlaySound(CommonUISoundEffects.UISounds.Tap);
        }
    }

    // true if the player has enough of this item's currency to pay the price
    private bool CanBuy()
    {
        if (BuyCurrency == ShoppingCartItem.buyCurrency.Golds)
        {
            return MetaGame.instance.Golds >= Price;
        }
        if (BuyCurrency == ShoppingCartItem.buyCurrency.Silvers)
        {
            return MetaGame.instance.Silvers >= Price;
        }
        // Any currency other than gold or silver can never buy.
        return false;
    }
}
