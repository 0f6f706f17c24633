/*
 * Shows the bank window, with special packs and coin products spread over pages. OpenPage picks an
 * AB-test group and sorts packs by priority and coins by amount, or by the sorting controller for
 * group B on RemoveCheap pages. It then moves the first packsCapacity items of each list into the
 * page's layouts and plays staggered open animations. OpenWindow subscribes to currency changes,
 * shows the stored coin count, hides the HUD and reports the shown offer keys to analytics, unless
 * it returns early; CloseWindow and OnDestroy unsubscribe. A coin change animates the counter and
 * reopens page 1, and pages[1] is indexed directly, so at least two pages are needed.
 */
using DG.Tweening;
using Sorting;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ControlledLayout;
using Bank;

/// <summary>
/// Окно-пак банка
/// </summary>
public class UIPackBankPopup : UIBankPopup {
    /// <summary>
    /// One tab of the bank. packsCapacity caps how many packs and how many coin products are placed
    /// on it, and 0 or less means all of them. currentType chooses the ordering used by
    /// SortElements.
    /// </summary>
    [Serializable]
    public class Page
    {
        public GameObject root;
        public int packsCapacity = 0;
        public SortingType currentType;
        public UIControlledGrid packsLayout;
        public UIProductsContainer coinsContainer;
        public UITweenWindowAnimation coinsContainerAnimation;
    }

    /// <summary>
    /// Scenario key passed to the AB test controller; a variant above 0 puts the user in group B.
    /// </summary>
    private const string ScenariosId = "ShopItemsSorting";

#pragma warning disable 0649

    [Header("Bank")]
    public Page[] pages;

    /// <summary>
    /// Stagger step for open animations: pack i starts after openAnimationDelay * i, and the coins
    /// container starts after all packs. For example, 0.1 with 3 packs gives 0, 0.1 and 0.2, then
    /// 0.3 for the container.
    /// </summary>
    public float openAnimationDelay;

    public ScrollRect scroll;

    public TMPro.TextMeshProUGUI coins;

#pragma warning restore 0649

    /// <summary>
    /// Текущий индекс раскрытой страницы
    /// </summary>
    protected int currentPage = -1;

    /// <summary>
    /// Вся последовательность специальных паков
    /// </summary>
    private List<UISpecialPack> allPacks = new List<UISpecialPack>();

    /// <summary>
    /// Длительность анимации роста монет
    /// </summary>
    public float coinsTextAnimationDurationMin = 0.5f;

    /// <summary>
    /// Upper bound of the counter animation; the duration is interpolated between min and max by
    /// the size of the gain in OnCoinsChanged.
    /// </summary>
    public float coinsTextAnimationDurationMax = 2f;

    /// <summary>
    /// Makes allCoins fill from the pages[1] container only on the first OpenPage call; later calls
    /// reuse and reorder the same list.
    /// </summary>
    private bool _allCoinsSetted;

    private List<UIProductBase> allCoins = new List<UIProductBase>();

    /// <summary>
    /// Refreshed on every OpenPage call and read by SortElements.
    /// </summary>
    private UserGroup currentGroup;

    public enum UserGroup
    {
        A,
        B
    }

    /// <summary>
    /// Priority pages always use the default ordering; RemoveCheap pages use the sorting controller
    /// only for group B.
    /// </summary>
    public enum SortingType
    {
        Priority,
        RemoveCheap,
    }

    [SerializeField]
    private SortingController _sortingController;

    /// <summary>
    /// Backing value for CoinsValue; DOTween drives it through the property so the text follows
    /// each step.
    /// </summary>
    protected int m_coins;
    protected UIGameWindow m_gameUI;
    /// <summary>
    /// Looked up once by the window name "GameUI" and cached for later calls.
    /// </summary>
    protected UIGameWindow GameUI
    {
        get
        {
            if (m_gameUI == null)
            {
                m_gameUI = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
            }
            return m_gameUI;
        }
    }

    /// <summary>
    /// True when the open page is the last one; with two pages, only while currentPage is 1.
    /// </summary>
    public bool IsAllVisible
    {
        get
        {
            return pages != null && currentPage + 1 == pages.Length;
        }
    }

    /// <summary>
    /// If the payment system fails to initialize or there are no packs, the method returns after
    /// base.OpenWindow. In that case it does no subscription, HUD hiding or analytics. It reads
    /// pages[currentPage], so a page must already be open, as OpenInit does.
    /// </summary>
    public override void OpenWindow() {
        base.OpenWindow();

        if (!MonoSingleton<IapController>.Instance.TryInitializePaymentSystem())
            return;

        //Если нет активных паков
        if (allPacks.Count == 0) {
            return;
        }

        if (GameController.HasInstance)
            GameController.Instance.OnCurrencyChanged += OnCoinsChanged;

        // Sets the starting count directly from stored progress, without an animation.
        CoinsValue = GlobalStorageController.Instance.LocalStorage.CachedUserProgress.progressData.GetCurrency(SoftCurrencyType.Coins);

        HideHUD();

        List<string> offersShowed = new List<string>();
        Page currentTab = pages[currentPage];
        // Walks the index window of the current page, from currentPage * capacity up to but not
        // including (currentPage + 1) * capacity, bounded by the pack count. Page 1 with capacity
        // 3 and 5 packs gives indices 3 and 4. A capacity of 0 gives an empty range, so no pack
        // keys are added.
        for (int i = currentPage * currentTab.packsCapacity; i < (currentPage + 1) * currentTab.packsCapacity && i < allPacks.Count; i++) {
            UISpecialPack specialPack = allPacks[i];
            if (specialPack._specialOffer is ISpecialOfferProduct)
            {
                ISpecialOfferProduct specialOfferProduct = specialPack._specialOffer as ISpecialOfferProduct;
                offersShowed.Add(specialOfferProduct.GetProductKey());
            }
        }

        foreach (KeyValuePair<string, UIProductBase> pair in currentTab.coinsContainer.GetAllItems())
        {
            offersShowed.Add(pair.Key);
        }

        // triggerId uses the current item id, falling back to the source id when the item id is
        // null or empty.
        AnalyticsController.Instance.Call<IBankHandler>(x => {
            x.BankOpen(new DTOBankOpen() {
                isAuto = ID.Parametr(windowOpenType),
                triggerSourceId = MonoSingleton<IapController>.Instance.CurrentSourceTypeIDConst.key,
                triggerId = (!string.IsNullOrEmpty(MonoSingleton<IapController>.Instance.CurrentItemId)) ? MonoSingleton<IapController>.Instance.CurrentItemId : MonoSingleton<IapController>.Instance.CurrentSourceIDConst.key,
                offersShowed = offersShowed
            });
        });
    }

    public override void CloseWindow() {
        base.CloseWindow();
        if (GameController.HasInstance)
            GameController.Instance.OnCurrencyChanged -= OnCoinsChanged;
    }

    public override SpecialOfferLocation Location() {
        return SpecialOfferLocation.BankPack;
    }

    /// <summary>
    /// The first page is opened whenever the window is initialized.
    /// </summary>
    public override void OpenInit() {
        base.OpenInit();
        OpenPage(0);
    }

    /// <summary>
    /// Only UISpecialPack instances enter the sorted list. Every pack, though, is reparented under
    /// the last page's layout with its local transform reset.
    /// </summary>
    public override void AddPack(UIBaseSpecialOfferPopup pack) {
        base.AddPack(pack);

        if (pack is UISpecialPack)
            allPacks.Add(pack as UISpecialPack);

        pack.transform.SetParent(pages.Last().packsLayout.transform);
        pack.transform.localScale  = Vector3.one;
        pack.transform.localRotation   = Quaternion.identity;
        pack.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// The pack leaves the sorted list and is hidden; OpenPage(Page) reactivates any pack it
    /// places.
    /// </summary>
    public override void RemovePack(UIBaseSpecialOfferPopup pack) {
        allPacks.Remove(pack as UISpecialPack);
        pack.gameObject.SetActive(false);
    }

    /// <summary>
    /// Открывает страницу
    /// </summary>
    /// <param name="index">Индекс страницы</param>
    public void OpenPage(int index) {

        // Reread on each call, so a change of variant applies at the next page open.
        currentGroup = GetABTestGroup();

        // Every container is refreshed before coins are collected, even when the index later turns
        // out to be out of range.
        foreach (Page page in pages)
        {
            page.coinsContainer.UpdateContainer();
        }


        if (!_allCoinsSetted) {

            // Coins come only from the pages[1] container.
            foreach (KeyValuePair<string, UIProductBase> pair in pages[1].coinsContainer.GetAllItems())
            {
                allCoins.Add(pair.Value);
            }
        }

        _allCoinsSetted = true;

        // An out-of-range index leaves the current page as it is.
        if (index >= 0 && index < pages.Count()) {
            // ClosePage ignores the initial -1, so the first call closes nothing.
            ClosePage(currentPage);
            currentPage = index;
            // Must run before OpenPage(Page), which takes items from the start of the sorted
            // lists.
            SortElements();
            OpenPage(pages[currentPage]);
        }
    }

    /// <summary>
    /// Packs are ordered by descending Priority and coins by ascending Amount. For example,
    /// priorities 1, 5, 3 become 5, 3, 1.
    /// </summary>
    public void SortElements() {

        if (pages[currentPage].currentType == SortingType.RemoveCheap) {

            if (currentGroup == UserGroup.A)
            {
                allPacks.Sort((x, y) => y.Priority.CompareTo(x.Priority));
                allCoins.Sort((x, y) => x.Amount.CompareTo(y.Amount));
            }
            else
            {
                // The controller returns lists that replace the fields, so later reads use its
                // order.
                allPacks = _sortingController.SortElements(allPacks);
                allCoins = _sortingController.SortElements(allCoins);
            }
        } else {
            allPacks.Sort((x, y) => y.Priority.CompareTo(x.Priority));
            allCoins.Sort((x, y) => x.Amount.CompareTo(y.Amount));
        }

        pages[currentPage].packsLayout.CalculateLayout();
        // Refreshes the pages[1] container after the reorder.
        pages[1].coinsContainer.UpdateContainer();
    }

    public void OpenPage(Page page) {
        page.packsLayout.Clear();

        // Capacity 3 with 5 packs gives 3, and capacity 0 gives all 5.
        int count = page.packsCapacity <= 0 ? allPacks.Count() : Math.Min(page.packsCapacity, allPacks.Count());

        for (int i = 0; i < count; i++) {
            // Packs hidden by RemovePack are activated again once they are placed here.
            page.packsLayout.AddChild(allPacks[i].transform as RectTransform);

            if (!allPacks[i].gameObject.activeSelf)
                allPacks[i].gameObject.SetActive(true);

            allPacks[i].transform.SetParent(page.packsLayout.transform);
        }

        page.coinsContainer.layout.Clear();
        // Coins use the same capacity rule as packs, recomputed on each iteration.
        for (int i = 0; i < (page.packsCapacity <= 0 ? allCoins.Count() : Math.Min(page.packsCapacity, allCoins.Count())); i++)
        {
            page.coinsContainer.layout.AddChild(allCoins[i].transform as RectTransform);


            if (!allCoins[i].gameObject.activeSelf)
                allCoins[i].gameObject.SetActive(true);

            allCoins[i].transform.SetParent(page.coinsContainer.transform);
        }

        // Animations are started before the layouts are recalculated and the page root is
        // activated.
        PlayOpenAnimation(page, count);

        page.coinsContainer.UpdateContainer();
        page.packsLayout.CalculateLayout();
        page.coinsContainer.layout.CalculateLayout();

        page.root.SetActive(true);

        // Inner layouts of the placed packs are recalculated only after the page root is active.
        for (int i = 0; i < count; i++) {
            if (allPacks[i]._layout != null)
                allPacks[i]._layout.CalculateLayout();
        }
    }

    /// <summary>
    /// Negative or too-large indices are ignored.
    /// </summary>
    public void ClosePage(int index) {
        if (index >= 0 && index < pages.Count())
            pages[index].root.gameObject.SetActive(false);
    }

    protected void PlayOpenAnimation(Page page, int count) {
        for (int i = 0; i < count; i++) {
            allPacks[i].windowAnimation.SetDelay(openAnimationDelay * i);
            allPacks[i].windowAnimation.PlayOpenAnimation();
        }

        page.coinsContainerAnimation.SetDelay(openAnimationDelay * count);
        page.coinsContainerAnimation.PlayOpenAnimation();
    }

    /// <summary>
    /// Пересчет с учетом изменения количества монет
    /// </summary>
    /// <param name="type">Валюта</param>
    /// <param name="args">Значение монет</param>
    private void OnCoinsChanged(SoftCurrencyType type, ValueChangedArgs<int> args)
    {
        // Other currencies leave the counter alone.
        if (type != SoftCurrencyType.Coins)
            return;

        // While the window is inactive, nothing is updated here; OpenWindow reads the stored value
        // again on the next open.
        if (base.gameObject.activeInHierarchy)
        {
            // The gain is divided by 50000 as a float, and Mathf.Lerp clamps it to 0..1. With
            // defaults 0.5 and 2, a gain of 25000 gives t 0.5 and 1.25 s. A gain of 50000 or more
            // gives 2 s, and a decrease gives 0.5 s.
            float duration = Mathf.Lerp(coinsTextAnimationDurationMin, coinsTextAnimationDurationMax, (float)(args.New - args.Old) / 50000);

            Tween intTween = DOTween.To(() => CoinsValue,
                                        (number) => CoinsValue = number,
                                        args.New,
                                        duration)
                                    .SetEase(Ease.InOutExpo);
            intTween.Play();

            // Re-sorts and refills page 1 with the current items.
            OpenPage(1);
        }
    }

    private int CoinsValue
    {
        get
        {
            return m_coins;
        }

        set
        {
            m_coins = value;
            coins.text = value.ToString();
        }
    }

    /// <summary>
    /// Opens page 1, scrolls to the left edge and reports the action to analytics with the same
    /// trigger fallback as BankOpen.
    /// </summary>
    public void LookMoreButton() {
        OpenPage(1);
        scroll.horizontalNormalizedPosition = 0;

        AnalyticsController.Instance.Call<IBankHandler>(x => {
            x.BankOpenMore(new DTOBankOpenMore() {
                isAuto = ID.Parametr(windowOpenType),
                triggerSourceId = MonoSingleton<IapController>.Instance.CurrentSourceTypeIDConst.key,
                triggerId = (!string.IsNullOrEmpty(MonoSingleton<IapController>.Instance.CurrentItemId)) ? MonoSingleton<IapController>.Instance.CurrentItemId : MonoSingleton<IapController>.Instance.CurrentSourceIDConst.key
            });
        });
    }

    /// <summary>
    /// Скрыть ХУД
    /// </summary>
    protected void HideHUD() {
        // In the scene named "Match3Scene", only the inventory is hidden, if shown, and
        // ShowInventory is appended to _callback. Elsewhere, the game HUD is hidden and ShowHUD is
        // put in front of the existing callback, so it runs first.
        if (SceneLoader.HasInstance) {
            if (MonoSingleton<SceneLoader>.Instance.CurrentSceneName == "Match3Scene") {
                if (MonoSingleton<HUDController>.Instance.inventory) {
                    HUDController.HideInventory();
                    _callback += (x) => HUDController.ShowInventory();
                }
            } else {
                GameUI.HideHUD();
                _callback = (Action<PopupCallbackParameters>)((x) => GameUI.ShowHUD()) + _callback;
            }
        }
    }

    /// <summary>
    /// Covers destruction without a CloseWindow call.
    /// </summary>
    private void OnDestroy() {
        if (GameController.HasInstance)
            GameController.Instance.OnCurrencyChanged -= OnCoinsChanged;
    }

    /// <summary>
    /// Group A is the result when there is no controller or the variant is 0 or less.
    /// </summary>
    private UserGroup GetABTestGroup()
    {
        ABTestController abTestController = ResourceManager.GetABTestController();
        if (abTestController)
        {
            int variantId = abTestController.GetVariant(ScenariosId);

            if (variantId > 0)
            {
                return UserGroup.B;
            }
        }

        return UserGroup.A;
    }
}
