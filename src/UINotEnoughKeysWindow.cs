/*
 * Tells the player a currency is short, with a title, description and icon chosen by currencyType.
 * Continue starts a match-3 mode that depends on the currency, and close returns the game UI to
 * its default panel. OpenWindow must run before Continue, because it caches the game UI window
 * that Continue uses.
 */
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UINotEnoughKeysWindow : UIBaseWindow
{
    #region PUBLIC VARIABLES

    public SoftCurrencyType currencyType;
    public TMP_Text title;
    public TMP_Text description;
    public Image icon;

    #endregion

    #region PRIVATE VARIABLES 

    /// <summary>
    /// Set in OpenWindow and used by ButtonContinueAction.
    /// </summary>
    private UIGameWindow gameUI;

    #endregion

    #region MONOBEHAVIOUR METHODS

    public override void OpenWindow()
    {
        base.OpenWindow();

        gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

        // Stars gives the keys NotEnoughKeysWindow.Title.Stars and
        // NotEnoughKeysWindow.Description.Stars in the Common table.
        title.text = Language.Get($"NotEnoughKeysWindow.Title.{currencyType}", "Common");
        description.text = Language.Get($"NotEnoughKeysWindow.Description.{currencyType}", "Common");
        icon.sprite = gameUI.currencyController.GetCurrencyItem(currencyType).GetIcon().sprite;
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }

    public void ButtonContinueAction()
    {
        CloseWindow();

        // Stars starts the default mode with an empty string. Materials and Food start the
        // additional mode with the currency name. Every other currency starts the event mode with
        // its name.
        switch(currencyType)
        {
            case SoftCurrencyType.Stars:
                gameUI.OnStartMatch3ButtonClick(Match3Type.Default, string.Empty);
                break;
            case SoftCurrencyType.Materials:
            case SoftCurrencyType.Food:
                gameUI.OnStartMatch3ButtonClick(Match3Type.Additional, currencyType.ToString());
                break;
            default:
                gameUI.OnStartMatch3ButtonClick(Match3Type.Event, currencyType.ToString());
                break;
        }
    }

    public void ButtonCloseAction()
    {
        CloseWindow();

        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ShowDefaultPanel();
    }
    #endregion
}
