/*
 * A single shared dialog that shows a text, an optional currency cost, and either Yes/No buttons
 * or one OK button. Each Show call replaces the stored callbacks for its buttons, so only the
 * latest caller's handlers run. A button press first hides the window through GarageManager and
 * then invokes the handler. Tapping the background hides the window without calling any handler.
 * Button clicks are wired in OnEnable and unwired in OnDisable.
 */
using System;using System.Collections;
using UnityEngine;
public delegate void MessageWindowButtonHandler();
public class MessegeWindow : MonoBehaviour
{
    public tk2dTextMesh MessegeText;
    public tk2dUIItem YesButton;
    public tk2dUIItem NoButton;
    public tk2dUIItem OkButton;
    public tk2dUIItem BackGround;

    public tk2dBaseSprite GoldIcon;
    public tk2dBaseSprite SilverIcon;
    public tk2dBaseSprite FuelIcon;

    public tk2dTextMesh GoldAmount;
    public tk2dTextMesh SilverAmount;
    public tk2dTextMesh FuelAmount;

    /// <summary>
    /// Private events that each Show call resets by assigning null before adding the new handler.
    /// </summary>
    private event MessageWindowButtonHandler OnYesKeyPressed;
    private event MessageWindowButtonHandler OnNoKeyPressed;
    private event MessageWindowButtonHandler OnOkKeyPressed;

    private void OnEnable()
    {
        YesButton.OnClick += YesButton_OnClick;
        NoButton.OnClick += NoButton_OnClick;
        OkButton.OnClick += OkButton_OnClick;
        BackGround.OnClick += BackGround_OnClick;
    }

    private void BackGround_OnClick()
    {
        GarageManager.instance.ShowMessegeWindow(false);
    }

    /// <summary>
    /// Only the chosen currency's icon is shown, and its amount reads "- N" for N above 0,
    /// otherwise empty; for example 250 gives "- 250". The other currencies' amount texts are left
    /// as they were, with their icons hidden. An enum value not listed here changes nothing.
    /// </summary>
    private void SelectCurrency(CurrencyType currencyType, int amount)
    {
        switch (currencyType)
        { 
            case CurrencyType.none:
                GoldAmount.text = SilverAmount.text = FuelAmount.text = string.Empty;
                GoldIcon.gameObject.SetActive(false);
                SilverIcon.gameObject.SetActive(false);
                FuelIcon.gameObject.SetActive(false);
            break;

            case CurrencyType.Fuel:
                FuelAmount.text = amount > 0 ? "- " + amount.ToString() : string.Empty;
                FuelIcon.gameObject.SetActive(true);
                GoldIcon.gameObject.SetActive(false);
                SilverIcon.gameObject.SetActive(false);
            break;

            case CurrencyType.Golds:
                GoldAmount.text = amount > 0 ? "- " + amount.ToString() : string.Empty;
                GoldIcon.gameObject.SetActive(true);
                SilverIcon.gameObject.SetActive(false);
                FuelIcon.gameObject.SetActive(false);
            break;

            case CurrencyType.Silvers:
                SilverAmount.text = amount > 0 ? "- " + amount.ToString() : string.Empty;
                SilverIcon.gameObject.SetActive(true);
                GoldIcon.gameObject.SetActive(false);
                FuelIcon.gameObject.SetActive(false);
            break;
        }
    }
    public void ShowYesNoMessege(string text, CurrencyType currencyType, int amount, MessageWindowButtonHandler YesKeyHandler = null, MessageWindowButtonHandler NoKeyHandler = null)
    {
        GarageManager.instance.ShowMessegeWindow(true);
        SelectCurrency(currencyType, amount);

        OkButton.gameObject.SetActive(false);
        YesButton.gameObject.SetActive(true);
        NoButton.gameObject.SetActive(true);
        // Cleared first so handlers from an earlier dialog cannot fire; a null handler leaves the
        // event empty, and the button then only hides the window.
        OnYesKeyPressed = null;
        OnNoKeyPressed = null;

        OnYesKeyPressed += YesKeyHandler;
        OnNoKeyPressed += NoKeyHandler;

        // For Arabic, FlipLines writes the text into the mesh; otherwise the text is assigned
        // directly. Commit is called after either path.
        if (MetaGame.instance.LanguageSelected == (int)eLanguages.Arabic)
        {
            GameTools.FlipLines(MessegeText, text);
        }
        else
        {
            MessegeText.text = text;
        }
        MessegeText.Commit();
        // Plays the error sound on every yes/no dialog, but only when the sound singleton exists.
        if (CommonUISoundEffects.instance != null)
        {
            CommonUISoundEffects.instance.PlaySound(CommonUISoundEffects.UISounds.Error);
        }


    }
    public void ShowOkMessege(string text, CurrencyType currencyType, int amount, MessageWindowButtonHandler OkKeyHandler = null)
    {
        GarageManager.instance.ShowMessegeWindow(true);
        SelectCurrency(currencyType, amount);

        // Writes the gold amount only for a gold OK dialog, so no other currency's cost shows as gold.
        if (currencyType == CurrencyType.Golds)
            GoldAmount.text = amount > 0 ? "- " + amount.ToString() : string.Empty;
        YesButton.gameObject.SetActive(false);
        NoButton.gameObject.SetActive(false);
        OkButton.gameObject.SetActive(true);

        // Only the OK event is reset here; the yes/no events keep their handlers, but those
        // buttons are hidden.
        OnOkKeyPressed = null;
        OnOkKeyPressed += OkKeyHandler;

        if (MetaGame.instance.LanguageSelected == (int)eLanguages.Arabic)
        {
            GameTools.FlipLines(MessegeText, text);
        }
        else
        {
            MessegeText.text = text;
        }
        MessegeText.Commit();
        if (CommonUISoundEffects.instance != null)
        {
            CommonUISoundEffects.instance.PlaySound(CommonUISoundEffects.UISounds.Error);
        }

    }

    private void NoButton_OnClick()
    {
        // Hide runs before the handler, so a handler that opens a new dialog is not hidden
        // straight afterwards.
        Hide();
        if (OnNoKeyPressed != null)
            OnNoKeyPressed();
    }

    private void YesButton_OnClick()
    {
        Hide();
        if (OnYesKeyPressed != null)
            OnYesKeyPressed();
    }

    private void OkButton_OnClick()
    {
        Hide();
        if (OnOkKeyPressed != null)
            OnOkKeyPressed();
    }

    private void OnDisable()
    {
        BackGround.OnClick -= BackGround_OnClick;
        YesButton.OnClick -= YesButton_OnClick;
        NoButton.OnClick -= NoButton_OnClick;
        OkButton.OnClick -= OkButton_OnClick;
    }

    public void Hide()
    {
        GarageManager.instance.ShowMessegeWindow(false);
    }

}
