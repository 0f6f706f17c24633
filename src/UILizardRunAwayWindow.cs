/*
 * Shows a popup for a failed match-3 level that lists progress on each collecting task and offers
 * a coin-priced pack of products, with the pack picked by how many times the level has failed.
 * SetData must run before the buttons are used, because ButtonPlayAction reads the pack and index
 * it stores. Play spends the coins, applies the pack, reports it and closes the window as
 * accepted. If the coins fall short, it opens the bank and reopens this window afterwards. Close
 * adds one to the stored fail count and lets a try-again handler choose between Exit and
 * ForceExit.
 */
using System.Collections.Generic;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using Products;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Cutscene;
using System.Linq;

/// <summary>
/// Popup window whose task list and product views are rebuilt by each SetData call.
/// </summary>
public class UILizardRunAwayWindow : UIPopupWindow
{
    #region PUBLIC VARIABLES

    public RectTransform PlayButtonTransform;
    public Transform TaskItemsContainer;
    public Transform PlusesContainer;
    public Transform BoostersContainer;
    public TMP_Text CoinsCount;
    public GameObject Plus;
    public GameObject TaskItemTemplate;
    public GameObject BoostersPanel;

    [Header("Analytics")]
    [Constants("BuyIapSourceTypes")]
    public IntConstant buySourceTypeId;

    [Constants("BuyIapSources")]
    public IntConstant buySourceId;

    #endregion

    #region PROTECTED VARIABLES

    /// <summary>
    /// Product views created by SetData, destroyed on the next call.
    /// </summary>
    protected List<UIBaseProduct> m_UIProducts = new List<UIBaseProduct>();

    protected List<GameObject> m_Pluses = new List<GameObject>();

    /// <summary>
    /// Parent pack whose child packs are the offers, one per fail tier.
    /// </summary>
    protected NestedProductsPackWithPrice m_ProductsPack;

    /// <summary>
    /// Index into m_ProductsPack.ChildPacks, chosen in SetData and read again in ButtonPlayAction.
    /// </summary>
    protected int m_FailNumber;

    #endregion

    #region PUBLIC METHODS
    /// <summary>
    /// Hides the HUD and the board before the base open, so only the popup and the inventory stay
    /// visible.
    /// </summary>
    public override void OpenWindow()
    {
        HUDController.HideHUD();
        HUDController.ShowAlice(false);

        HUDController.ShowInventory();
        HUDController.DisableButtons();

        MonoSingleton<FieldCamera>.Instance.HideField();

        base.OpenWindow();
    }

    public UILizardRunAwayWindow SetData(List<CollectingTask> progress, int failNumber)
    {
        // Removes every task row left from an earlier call before new rows are built.
        foreach (Transform child in TaskItemsContainer)
        {
            Destroy(child.gameObject);
        }

        foreach (var collectingTask in progress)
        {
            // Tasks with a negative TargetId get no row.
            if (collectingTask.TargetId < 0) continue;
            var pr = Instantiate(TaskItemTemplate, TaskItemsContainer, false);
            pr.GetComponent<UICollectTaskInfo>().SetIcon(collectingTask.TargetId);
            pr.GetComponent<UICollectTaskInfo>().SetData(collectingTask.Collected, collectingTask.Need);
        }
         
        foreach (var uiProductView in m_UIProducts)
        {
            Destroy(uiProductView.gameObject);
        }
        m_UIProducts.Clear();

        foreach (var plusView in m_Pluses)
        {
            Destroy(plusView);
        }
        m_Pluses.Clear();

        // If the pack lookup returns nothing, no products are built and the price text is left
        // unchanged.
        m_ProductsPack = GameController.Instance.ProductPackStorage.GetPack<NestedProductsPackWithPrice>("LizzardsRunAwayProducts");

        if (m_ProductsPack)
        {
            // Fail number 1 maps to child pack 0. With 3 child packs, fail number 5 gives Clamp(4,
            // 0, 2) = 2, so later fails reuse the last offer.
            m_FailNumber = Mathf.Clamp((failNumber - 1), 0, m_ProductsPack.ChildPacks.Count - 1);
            var pack = m_ProductsPack.ChildPacks[m_FailNumber];

            for (int i = 0; i < pack.Products.Count; i++)
            {
                var product = pack.Products[i];
                var uiProduct = product.Source.GetUI();

                if (!uiProduct)
                    continue;

                // Product views and pluses are appended to their lists, which are cleared at the
                // start of this method, so they do not build up across repeated SetData calls.
                var newProduct = this.InstantiateClone(uiProduct, BoostersContainer.transform, Sibling.SetAsLastSibling);
                newProduct.Origin = product;
                m_UIProducts.Add(newProduct);

                // A plus is placed after every product except the last: 3 products give pluses
                // after products 0 and 1, which is 2 pluses.
                if (i < pack.Products.Count - 1 && Plus != null)
                {
                    var plus = this.InstantiateClone(Plus.transform, PlusesContainer.transform, Sibling.SetAsLastSibling);
                    m_Pluses.Add(plus.gameObject);
                }
            }

            // The coin price shown comes from the chosen child pack, not from the parent pack.
            CoinsCount.text = pack.Price.ToString();
        }
        // Turning the panel off and on again runs Unity's disable and enable cycle on it and on
        // the children created above.
        BoostersPanel.SetActive(false);
        BoostersPanel.SetActive(true);

        return this;
    }

    public void ButtonPlayAction()
    {
        // Clicks are ignored until the open animation has finished.
        if (GameController.HasInstance && IsWindowCompletelyOpen())
        {
            var pack = m_ProductsPack.ChildPacks[m_FailNumber];

            // A failed spend goes to the bank branch, and the pack is not used.
            if (GameController.Instance.TrySpendCoins(pack.Price))
            {
                pack.Use();

                // The reported balance is read when the analytics handler runs, which is after the
                // coins were spent.
                AnalyticsController.Instance.Call<IProductHandler>(x =>
                {
                    x.ProductMovements(new DTOProduct
                    {
                        productId = (int)Products.ProductSourceType.Coins,
                        productName = ProductSourceType.Coins.ToString(),
                        movement_source_type_id = pack.SourceTypeId,
                        movement_source_id = pack.SourceId,
                        product_action_id = (int)ProductActionType.Loose,
                        amount = pack.Price,
                        priceCoins = pack.Price,
                        action = AnalyticsConstants.ProductMovementAction.Spend,
                        triggerSourceId = pack.SourceId,
                        triggerId = pack.Key.ToString(),
                        product_balance = GameController.Instance.GetCurrency(SoftCurrencyType.Coins)
                    });
                });

                // Takes the first product whose source is a Match3ReturnLizzardSource. When there
                // is none, tracking and the lizard-deal event are skipped.
                var lizzardProduct = pack.Products.Find(x => x.Source is Match3ReturnLizzardSource);
                if (lizzardProduct != null)
                {
                    lizzardProduct.Track(3, pack.Price);
                    EventManager.Notify<ILizzardRunAwayHandler>(x =>
                     {
                         x.BuyLizzardDeal(pack.Price, lizzardProduct.Count, 8);
                     });
                }
                CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
                // Shows the board again, undoing the hide done in OpenWindow.
                FieldCamera.Instance.ShowField();
            }
            else
            {
                var bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
                // Keeps the current callback in a local before CloseWindow runs, so the window can
                // reopen with it after the bank closes.
                var callback = _callback;
                bankPopup.OpenPopup(buySourceTypeId,
                                    buySourceId,
                                    buySourceId.key, x =>
                                         {
                                             OpenPopup(callback, false);
                                             HUDController.ShowAlice();
                                         });
                CloseWindow();
                HUDController.HideAlice();
            }
        }
    }

    public void ButtonCloseAction()
    {
        if (IsWindowVisible())
        {
            // The incremented fail count is stored before the handlers run, so the next SetData
            // sees a higher fail number.
            int fails = GameController.Instance.GetMatch3Fails(LevelLoadController.LevelKey, LevelLoadController.Match3Type) + 1;
            GameController.Instance.SetMatch3Fails(LevelLoadController.LevelKey, LevelLoadController.Match3Type, fails);

            // Handlers are tried in order through CanShow. The one that runs gets Exit and
            // ForceExit and decides which to call.
            EventManager.NotifyResponsibilityQueue<ITryAgainHandler>(x => x.CanShow(), x =>
                x.Exit(Exit, ForceExit), true);            
        }
    }

    /// <summary>
    /// Escape behaves like the close button, unless escape is blocked or the window is still
    /// opening.
    /// </summary>
    public override void TryCloseWindowByEscapeButton()
    {
        if (!_preventEscape && IsWindowCompletelyOpen())
        {
            ButtonCloseAction();
        }
    }

    /// <summary>
    /// Ends the session and takes a heart. If at least one heart remains, the try-again window
    /// opens; otherwise the level is quit.
    /// </summary>
    protected void Exit()
    {
        MonoSingleton<Match3AnalyiticsController>.Instance.EndMatch3(false);
        SessionAssistant.main.EndSession();
        GameController.Instance.TrySubstractHeart();
        CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Denied });
        if (GameController.Instance.GetHearts() >= 1)
        {
            var tryAgainWindow = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
            tryAgainWindow.OpenWindow();
        }
        else
        {
            GameController.Instance.QuitMatch3Level();
        }
    }

    /// <summary>
    /// Same steps as Exit, except that the level is always quit with no try-again offer.
    /// </summary>
    protected void ForceExit()
    {
        MonoSingleton<Match3AnalyiticsController>.Instance.EndMatch3(false);

        SessionAssistant.main.EndSession();
        GameController.Instance.TrySubstractHeart();
        CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Denied });
        GameController.Instance.QuitMatch3Level();
    }
    #endregion
}
