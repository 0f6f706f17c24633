/*
 * Sits next to a UIBuyBoosterWindow and offers a helper booster after repeated losses. Init reads
 * the level's booster settings to set the loss threshold and booster type. It picks a price tier
 * from the current losing streak and shows either the buy button or the use button. BuyBooster
 * uses an owned booster or tries to buy some, reports the result through boosterBoughtCallback,
 * and applies the booster through the try-again window. A failed purchase opens the bank.
 */
using UnityEngine;
using UnityEngine.Events;
using Match3Engine;
using Match3Engine.Core.EventSystem;

public class UINoobHelpWindow : MonoBehaviour
{
    #region PUBLIC VARIABLES

    public GameObject buyButton;
    public GameObject useButton;
    /// <summary>
    /// Loss threshold, 4 by default, taken from the first failsCount entry when that entry is set
    /// and not zero.
    /// </summary>
    public int loosingCount;
    public BoosterType boosterType;

    #endregion

    #region PRIVATE VARIABLES

    private UIBuyBoosterWindow boosterWindow;
    public UITryLevelAgainWindow tryAgainWindow;

    public LevelBoostersSettingsPack.LevelBoosterSettings levelBoosterSettings;
    public BoostersSettings boosterSettings;

    /// <summary>
    /// Receives true when a booster was used or bought, and false when the purchase failed.
    /// </summary>
    public UnityAction<bool> boosterBoughtCallback;

    [Header("Analytics")]
    [Constants("BuyIapSourceTypes")]
    public IntConstant buySourceTypeId;

    [Constants("BuyIapSources")]
    public IntConstant buySourceId;

    #endregion

    #region PUBLIC METHODS

    public void Init()
    {
        levelBoosterSettings = GameController.Instance.LevelBoosterSettings.GetElement(LevelLoadController.LevelKey, LevelLoadController.CurrentLevel);
        boosterSettings = GameController.Instance.BoostersSettings;
        // Levels without booster settings close the offer at once.
        if (levelBoosterSettings == null)
        {
            if (boosterWindow == null)
                boosterWindow = GetComponent<UIBuyBoosterWindow>();
            boosterWindow.CloseWindow();
            return;
        }

        loosingCount = 4;

        tryAgainWindow = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");

        // Without a try-again window Init stops here, leaving loosingCount at 4 and the buttons
        // unchanged.
        if (tryAgainWindow == null)
            return;

        if (levelBoosterSettings.failsCount == null || levelBoosterSettings.failsCount.Length == 0)
        {
            loosingCount = 4;
        }
        else
        {
            loosingCount = levelBoosterSettings.failsCount[0];
            if (loosingCount == 0)
                loosingCount = 4; //dirty hard, зависает предложение купить бустер
        }

        if (boosterWindow == null)
        {
            boosterWindow = GetComponent<UIBuyBoosterWindow>();
        }

        if (levelBoosterSettings == null)
        {
            boosterWindow.CloseWindow();
            return;
        }

        boosterType = levelBoosterSettings.GetBoosterType();

        if (!GameController.Instance.IsBoosterLocked(boosterType))
        {
            // Checks tiers from last to first and takes the first threshold the losing streak
            // reaches. With failsCount {2,4,6} and a streak of 5, tier 2 fails and tier 1 passes,
            // so Price(1) is used. When no tier matches, SetData is not called.
            for (int i = levelBoosterSettings.Length - 1; i >= 0; i--)
            {
                if (GameController.Instance.GetProgress().LosingStreak >= levelBoosterSettings.failsCount[i])
                {
                    var BoosterPrice = boosterSettings.boosterItems.Find(x => x.type == boosterType).Price(i);
                    boosterWindow.SetData(boosterType, BoosterPrice);
                    break;
                }
            }
        }
        else
        {
            boosterWindow.CloseWindow();
        }

        // Shows buy when the player has none of this booster, and use otherwise.
        if (GameController.Instance.GetBoosterCount(boosterType) == 0)
        {
            buyButton.SetActive(true);
            useButton.SetActive(false);
        }
        else
        {
            buyButton.SetActive(false);
            useButton.SetActive(true);
        }
    }

    public void BuyBooster()
    {
        if (!GameController.HasInstance)
            return;

        if (GameController.Instance.IsBoosterLocked(boosterType))
        {
            return;
        }

        // An owned booster is used straight away, with no purchase.
        if (GameController.Instance.GetBoosterCount(boosterType) != 0)
        {
            EventHelper.SafeCall(boosterBoughtCallback, true);
            EventManager.Notify<INoobHelpHandler>(x => x.NoobHelpBoosterUsed(boosterType, 1)); 
            tryAgainWindow.OnBoosterButtonClick(boosterType);
            boosterWindow.CloseWindow();
            return;
        }

        // Buys the level's configured booster count. The callback gets the result in both
        // branches.
        var isBought = GameController.Instance.TryBuy3Boosters(boosterType, true, levelBoosterSettings.boosterCount, buySourceTypeId.key);

        EventHelper.SafeCall(boosterBoughtCallback, isBought);

        if (isBought)
        {
            EventManager.Notify<IBoosterHandler>(x => x.BuyBooster(boosterType, 1));
            EventManager.Notify<INoobHelpHandler>(x => x.NoobHelpBoosterUsed(boosterType, 1));
            boosterWindow.CloseWindow();
            //прокликиваемся тут, чтобы не делать костыль в проверке появления окна "нужно больше бустеров" 
            tryAgainWindow.OnBoosterButtonClick(boosterType);
        }
        else
        {
            ShowBankPopup();
        }
    }

    void ShowBankPopup()
    {
        var bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
        // Marks the bank as opened without the player asking for it. The character is hidden while
        // it is open and shown again by its close callback.
        bankPopup.windowOpenType = UIBankPopup.WindowOpenType.UnintendedOpen;
        bankPopup.OpenPopup(buySourceTypeId,
                           buySourceId,
                           boosterType.ToString(), x =>
                           {
                               HUDController.ShowAlice();
                           });

        HUDController.HideAlice();
    }
    #endregion
}
