/*
 * Shows the out-of-moves popup for a match-3 level. SetData rebuilds the list of unfinished tasks
 * and the offered booster products from one child pack picked by fail count, and stores that pick
 * in m_FailNumber. The ad, coin and free buttons later use that index to apply the matching pack.
 * The field's freeAdditionalMoves flag decides between the free and the paid product set, both
 * when building the window and when buying with coins. If coins run short, the window closes and
 * opens the bank popup, which reopens this window with the saved callback. Closing counts one more
 * fail and hands Exit or ForceExit to a try-again handler; SetData must run before any button,
 * since the buttons index the packs it loads.
 */
using Ads;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using Products;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class UIOutOfMovesWindow : UIPopupWindow
{
    [Header("UIOutOfMovesWindow")]
    public RectTransform PlayButtonTransform;
    public RectTransform FreeButtonTransform;
    public UIOutOfMovesAdvertisementButton adsButtons;

    public Transform TaskItemsContainer;
    public Transform BoostersContainer;
    public Transform PlusesContainer;
    public TMP_Text CoinsCount;
    public TMP_Text CoinsCountAd;
    public TMP_Text MovesInBonusCount;

    public GameObject Plus;
    public GameObject TaskItemTemplate;
    public GameObject BoostersPanel;

    /// <summary>
    /// Only changes the price label built in SetData; ButtonPlayAction still charges pack.Price.
    /// </summary>
    protected bool fueMode;

    protected NestedProductsPackWithPrice m_ProductsPack;
    protected NestedProductsPackWithPrice m_FreeProductsPack;

    protected List<UIBaseProduct> m_UIProducts = new List<UIBaseProduct>();
    protected List<GameObject> m_Pluses = new List<GameObject>();

    /// <summary>
    /// Zero-based index into the selected pack's ChildPacks, clamped in SetData and reused by every
    /// purchase button and by the bank campaign parameter.
    /// </summary>
    protected int m_FailNumber;

    /// <summary>
    /// Localization key, read from the "Common" table, for the label shown instead of a number.
    /// </summary>
    protected const string FREE = "FUEaddStepsFree";

    [Header("Analytics")]
    [Constants("BuyIapSourceTypes")]
    public IntConstant buySourceTypeId;

    [Constants("BuyIapSources")]
    public IntConstant buySourceId;

    public override void OpenWindow()
    {
        base.OpenWindow();

        HUDController.ShowInventory();
        HUDController.ShowAlice();
        
        adsButtons.ActivateButton();

        // The free button is visible only when the current field grants free extra moves.
        FreeButtonTransform.gameObject.SetActive(FieldAssistant.main.fieldData.freeAdditionalMoves);
    }

    public void SetFUEMode(bool fueMode)
    {
        this.fueMode = fueMode;
    }

    public virtual UIOutOfMovesWindow SetData(List<CollectingTask> progress, int failNumber)
    {
        // Old task rows are destroyed first so repeated SetData calls don't stack them.
        foreach (Transform transform in TaskItemsContainer) {
            Destroy(transform.gameObject);
        }

        foreach (CollectingTask task in progress)
        {
            // Tasks with a negative TargetId get no row.
            if (task.TargetId >= 0)
            {
                var itemProgress = Instantiate(TaskItemTemplate, TaskItemsContainer, false);
                itemProgress.GetComponent<UICollectTaskInfo>().SetIcon(task.TargetId);
                itemProgress.GetComponent<UICollectTaskInfo>().SetData(task.Collected, task.Need);
            }
        }

        // Product views from the previous call are destroyed and both lists reset before the new
        // pack is laid out.
        for (var index = 0; index < m_UIProducts.Count; index++)
        {
            var product = m_UIProducts[index];
            Destroy(product.gameObject);
        }
        m_UIProducts.Clear();
        m_Pluses.Clear();

        m_ProductsPack = GameController.Instance.ProductPackStorage.GetPack<NestedProductsPackWithPrice>("OutOfMovesProducts");
        m_FreeProductsPack = GameController.Instance.ProductPackStorage.GetPack<NestedProductsPackWithPrice>("OutOfMovesFreeProducts");

        var pack = FieldAssistant.main.fieldData.freeAdditionalMoves ? m_FreeProductsPack : m_ProductsPack;
        if (pack)
        {
            // failNumber is one-based: 1 gives index 0, and 5 with three child packs clamps to 2,
            // so later fails keep the last offer; 0 or less gives 0.
            m_FailNumber = Mathf.Clamp(failNumber - 1, 0, pack.ChildPacks.Count - 1);

            var productsPack = pack.ChildPacks[m_FailNumber];
            for (var index = 0; index < productsPack.Products.Count; index++)
            {
                var product = productsPack.Products[index];
                var prefab = product.Source.GetUI();
                // Products without a UI prefab are skipped, so m_UIProducts can hold fewer entries
                // than the pack has products.
                if(!prefab) continue;
                var productUI = this.InstantiateClone(prefab, BoostersContainer.transform, Sibling.SetAsLastSibling);
                productUI.Origin = product;
                m_UIProducts.Add(productUI);
            }

            // The number is shown unless FUE mode is on or the price is 0; then the localized free
            // text is shown, and both coin labels get the same string.
            var price = !fueMode && productsPack.Price != 0 ? productsPack.Price.ToString() : Language.Get(FREE, "Common");
            CoinsCount.text = price;
            CoinsCountAd.text = price;
        }

        // Turning the panel off and on again re-runs its OnDisable and OnEnable after the new
        // children are added.
        BoostersPanel.SetActive(false);
        BoostersPanel.SetActive(true);

        // Returns the window so a caller can chain a call after SetData.
        return this;
    }

    public void ButtonAdvertisementAction()
    {
        if (GameController.HasInstance)
        {
            // The reward applies the paid set's child pack at m_FailNumber without checking or
            // spending coins.
            var pack = m_ProductsPack.ChildPacks[m_FailNumber];
            pack.Use();

            // Only the first product whose source is a moves source is reported; if there is none,
            // the pack is still used and the window closes.
            var movesProduct = pack.Products.Find(x => x.Source is Match3MovesSource);
            if (movesProduct != null)
            {
                movesProduct.Track(AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD);
                EventManager.Notify((IMovesHandler x) => x.BuyMovesDeal(pack.Price, movesProduct.Count, AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD));
            }

            HUDController.HideAlice();
            CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
        }
    }

    public virtual void ButtonPlayAction()
    {
        if (IsWindowVisible() && GameController.HasInstance)
        {
            // Picks the pack the same way SetData did, so the charged pack matches the displayed
            // one as long as freeAdditionalMoves hasn't changed in between.
            var pack = (FieldAssistant.main.fieldData.freeAdditionalMoves ? m_FreeProductsPack : m_ProductsPack).ChildPacks[m_FailNumber];
            // The pack is applied only after the coins were actually deducted.
            if (GameController.Instance.TrySpendCoins(pack.Price))
            {
                pack.Use();
                AudioAssistant.Shot("Buy_Additional_Moves");
                // The balance sent to analytics is read after the deduction.
                AnalyticsController.Instance.Call<IProductHandler>(x => x.ProductMovements(new DTOProduct
                {
                    productId = AnalyticsConstants.GS_PRODUCT_GOLD_ID,
                    productName = "Coins",
                    movement_source_type_id = pack.SourceTypeId,
                    movement_source_id = pack.SourceId,
                    product_action_id = AnalyticsConstants.GS_PRODUCT_ACITON_SPEND,
                    amount = pack.Price,
                    priceCoins = pack.Price,
                    action = AnalyticsConstants.ProductMovementAction.Spend,
                    triggerId = pack.Key.ToString(),
                    triggerSourceId = pack.SourceId,
                    product_balance = GameController.Instance.GetCurrency(SoftCurrencyType.Coins)
                }));

                var movesProduct = pack.Products.Find(x => x.Source is Match3MovesSource);
                if (movesProduct != null)
                {
                    movesProduct.Track(AnalyticsConstants.GS_PRODUCT_ACTION_BUY, pack.Price);
                    EventManager.Notify((IMovesHandler x) => x.BuyMovesDeal(pack.Price, movesProduct.Count, AnalyticsConstants.GS_PRODUCT_ACTION_BUY));
                }

                HUDController.Instance.hammerButton.Refresh();
                HUDController.Instance.crossRocketButton.Refresh();
                HUDController.Instance.gloveButton.Refresh();
                HUDController.HideAlice();
                CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
            }
            else
            {
                var bankWindow = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
                // The current callback is kept in a local so the bank's close handler can reopen
                // this window with it.
                var callback = _callback;
                bankWindow.windowOpenType = UIBankPopup.WindowOpenType.UnintendedOpen;
                // The source key is followed by the one-based fail index; m_FailNumber 2 appends
                // 3.
                var campaignParam = buySourceId.key + (m_FailNumber + 1);
                bankWindow.OpenPopup(buySourceTypeId, buySourceId, campaignParam, parameters =>
                {
                    OpenPopup(callback);
                    HUDController.ShowAlice();
                });

                // Closes without accepted or denied parameters, since the window comes back when
                // the bank popup closes.
                CloseWindow();
                HUDController.HideAlice();
            }
        }
    }

    public void FreeButtonAction()
    {
        if (IsWindowVisible() && GameController.HasInstance)
        {
            // No coin check or deduction happens here, although analytics below still logs a spend
            // of pack.Price.
            var pack = m_FreeProductsPack.ChildPacks[m_FailNumber];
            pack.Use();

            AudioAssistant.Shot("Buy_Additional_Moves");
            AnalyticsController.Instance.Call<IProductHandler>(x => x.ProductMovements(new DTOProduct
            {
                productId = AnalyticsConstants.GS_PRODUCT_GOLD_ID,
                productName = "Coins",
                movement_source_type_id = pack.SourceTypeId,
                movement_source_id = pack.SourceId,
                product_action_id = AnalyticsConstants.GS_PRODUCT_ACITON_SPEND,
                amount = pack.Price,
                priceCoins = pack.Price,
                action = AnalyticsConstants.ProductMovementAction.Spend,
                triggerId = pack.Key.ToString(),
                triggerSourceId = pack.SourceId,
                product_balance = GameController.Instance.GetCurrency(SoftCurrencyType.Coins)
            }));

            var movesProduct = pack.Products.Find(x => x.Source is Match3MovesSource);
            if (movesProduct != null)
            {
                movesProduct.Track(AnalyticsConstants.GS_PRODUCT_ACTION_BUY, pack.Price);
                EventManager.Notify((IMovesHandler x) => x.BuyMovesDeal(pack.Price, movesProduct.Count, AnalyticsConstants.GS_PRODUCT_ACTION_BUY));
            }

            HUDController.Instance.hammerButton.Refresh();
            HUDController.HideAlice();
            CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
        }
    }
    
    public void ButtonCloseAction()
    {
        if (IsWindowVisible())
        {
            // Every dismissal increments the stored fail count for this level and match-3 type.
            var fails = GameController.Instance.GetMatch3Fails(LevelLoadController.LevelKey, LevelLoadController.Match3Type);
            fails += 1;
            GameController.Instance.SetMatch3Fails(LevelLoadController.LevelKey, LevelLoadController.Match3Type, fails);

            // Handlers are asked through CanShow, and the chosen one receives Exit and ForceExit
            // to call.
            EventManager.NotifyResponsibilityQueue((ITryAgainHandler x) => x.CanShow(), x => x.Exit(Exit, ForceExit));
        }
    }

    /// <summary>
    /// Ends the level's analytics and session, takes a heart and closes as denied; with at least
    /// one heart left it offers a retry, otherwise it quits the level.
    /// </summary>
    public virtual void Exit()
    {
        Match3AnalyiticsController.Instance.EndMatch3(false, false);
        HUDController.HideHUD();
        SessionAssistant.main.EndSession();
        GameController.Instance.TrySubstractHeart();
        CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Denied });

        if (GameController.Instance.GetHearts() >= 1)
        {
            var window = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
            window.OpenWindow();

            var noobWindow = UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("NoobHelp");
            var uiNoob = noobWindow.GetComponent<UINoobHelpWindow>();
            uiNoob.Init();

            var timeLoosingProp = GameController.Instance.GetProgress().LosingStreak;
            // Stores 1 or 0 in PlayerPrefs depending on whether the booster was bought.
            uiNoob.boosterBoughtCallback = (bought) => { PlayerPrefs.SetInt("BoosterNoobHelpBought", bought ? 1 : 0); };
            // With loosingCount 3, noob help opens on losing streaks 3, 6, 9 and so on, unless its
            // booster is locked; -1 turns it off, and a streak of 0 is excluded because 0 % n is
            // also 0.
            if (uiNoob.loosingCount != -1 && timeLoosingProp != 0 && timeLoosingProp % uiNoob.loosingCount == 0)
            {
                if(!GameController.Instance.IsBoosterLocked(uiNoob.boosterType)) noobWindow.OpenWindow();
            }
            else
            {
                noobWindow.CloseWindow();
            }
        }
        else
        {
            GameController.Instance.QuitMatch3Level();
        }
    }

    /// <summary>
    /// Same teardown as Exit, but it keeps the HUD, offers no retry and always quits the level.
    /// </summary>
    protected virtual void ForceExit()
    {
        Match3AnalyiticsController.Instance.EndMatch3(false, false);
        SessionAssistant.main.EndSession();
        GameController.Instance.TrySubstractHeart();
        CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Denied });

        GameController.Instance.QuitMatch3Level();
    }

    /// <summary>
    /// Escape works only once the window is fully open, and then acts like the close button.
    /// </summary>
    public override void TryCloseWindowByEscapeButton()
    {
        if (IsWindowCompletelyOpen())
        {
            ButtonCloseAction();
        }
    }
}
