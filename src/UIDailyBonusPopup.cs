/*
 * Daily bonus calendar. On open, Init refreshes the controller when today's bonus counts as
 * received, and re-spawns every already-opened day from its stored product index. If today's bonus
 * is still due, it rolls a weighted product for today's slot and animates it. ApplyReward works
 * only once the window is fully open. It closes the window and grants today's gift, for infinite
 * lives at once and for other gifts after the send animation's delay. In both cases it then tells
 * the controller the reward was applied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Products;
using UnityEngine;

public class UIDailyBonusPopup : UIPopupWindow
{
    [NonSerialized]
    [Header("DailyBonusPopup")]

    public int rewardDay;
    [NonSerialized]
    public int index;

    [SerializeField]
    private List<UIAnimatedProduct> gifts = new List<UIAnimatedProduct>();

    private WeightedProductsPack giftsPack;

    private const string TOOLTIP = "DailyBonus.Tooltip";
    private const string TOOLTIP_BUTTON = "DailyBonus.Tooltip.Button";
    private const string CHECK_CONNECTION = "DailyBonus.Tooltip.CheckConnection";
    private const string CHECK_CONNECTION_BUTTON = "DailyBonus.Tooltip.CheckConnection.Button";

    private UIServicePopup m_tooltipPopup;

    public string PackName
    {
        get
        {
            return string.Format("DailyBonus{0}", rewardDay);
        }
    }

    public List<UIAnimatedProduct> Gifts
    {
        get
        {
            return gifts;
        }
    }

    public WeightedProductsPack GiftsPack
    {
        get
        {
            giftsPack = MonoSingleton<GameController>.Instance.ProductPackStorage.GetPack<WeightedProductsPack>(PackName);
            return giftsPack;
        }
    }

    public UIServicePopup TooltipPopup
    {
        get
        {
            // Fetched on first use and cached. It is fetched again if the cached window was
            // destroyed.
            if (!m_tooltipPopup)
            {
                m_tooltipPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIServicePopup>("ServicePopup");
            }
            return m_tooltipPopup;
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        Init();
    }

    protected virtual void Init()
    {
        DailyBonusController dsc = MonoSingleton<DailyBonusController>.Instance;

        // A null Received counts as received in both checks. Here ?? true applies, and below !null
        // is null, which ?? false turns into false.
        if (dsc.Received ?? true)
        {
            var timeOk = dsc.RefreshBonusSystem();

            // The tooltip appears only when the refresh fails after at least one day has passed.
            if (!timeOk && dsc.Days > 0)
                ShowCheckConnectionTooltip();
        }

        // Entry i holds the product index for day i + 1. Entry 0 reads pack "DailyBonus1".
        for (int i = 0; i < dsc.index.Count; i++)
        {
            var origin = GetOriginByIndex(i, dsc.index[i]);
            if (origin == null) continue;

            // A slot is cleared only when it holds a different product, so reopening with the same
            // product does not clear it first.
            if (Gifts[i].Origin != null && Gifts[i].Origin != origin)
            {
                Gifts[i].Clear();
            }

            Gifts[i].Origin = origin;
            Gifts[i].Spawn();
            // Past days are shown in their opened state.
            Gifts[i].animController.SetBool("Opened", true);
        }

        if (!dsc.Received ?? false)
        {
            rewardDay = dsc.day;

            // A new weighted roll happens on every open while today is unclaimed, and the roll
            // overwrites index.
            var origin = GetOrigin();

            if (Gifts[rewardDay - 1].Origin != null && Gifts[rewardDay - 1].Origin != origin)
            {
                Gifts[rewardDay - 1].Clear();
            }

            Gifts[rewardDay - 1].Origin = origin;
            Gifts[rewardDay - 1].Spawn();
            InitGift(Gifts[rewardDay - 1]);
        }
    }

    public void ApplyReward()
    {
        // Input is ignored until the open animation has finished.
        if (IsWindowCompletelyOpen())
        {
            CloseWindow();

            if (!MonoSingleton<DailyBonusController>.Instance.Received ?? false)
            {
                var dailyData = new DTODailyBonus(rewardDay);
                MonoSingleton<AnalyticsController>.Instance.Call<IEnterHandler>(x => x.DailyBonus(dailyData));
                var gift = Gifts[rewardDay - 1];

                // Infinite lives are granted at once. Other gifts play SendGiftEnd and are granted
                // after a fixed 0.766 second delay.
                if (gift.Origin.Source is InfinityLivesSource)
                {
                    ApplyGift(gift.Origin);
                    MonoSingleton<DailyBonusController>.Instance.ApplyReward();
                }
                else
                {
                    StartCoroutine(gift.SendGiftEnd());
                    Action action = () =>
                    {
                        ApplyGift(gift.Origin);
                        MonoSingleton<DailyBonusController>.Instance.ApplyReward();
                    };
                    InvokeHelper.Invoke(action, 0.766f, false);
                }
            }
        }
    }

    protected Product GetOrigin()
    {
        return GiftsPack.WeightedProducts.GetRandomWeightedItem(out index);
    }

    protected Product GetOriginByIndex(int day, int index)
    {
        var giftsPack = MonoSingleton<GameController>.Instance.ProductPackStorage.GetPack<WeightedProductsPack>(string.Format("DailyBonus{0}", day + 1));
        if (giftsPack)
        {
            // An index out of range falls back to the first product. Stored index 5 in a
            // three-product pack gives Products[0].
            if (giftsPack.Products.Count > index)
            {
                return giftsPack.Products[index];
            }
            else
            {
                return giftsPack.Products[0];
            }   
        }
        return null;
    }

    protected void InitGift(UIAnimatedProduct gift)
    {
        StartCoroutine(PlayAnimation(gift));
    }

    public IEnumerator PlayAnimation(UIAnimatedProduct gift)
    {
        yield return new WaitWhile(IsWindowCompletelyOpen);

        yield return StartCoroutine(gift.OpenGift());
    }

    public void ShowTooltip()
    {
        TooltipPopup.OpenPopup(null, Language.Get(TOOLTIP, "Common"), Language.Get(TOOLTIP_BUTTON, "Common"));
    }

    public void ShowCheckConnectionTooltip()
    {
        TooltipPopup.OpenPopup(null, Language.Get(CHECK_CONNECTION, "Common"), Language.Get(CHECK_CONNECTION_BUTTON, "Common"));
    }

    protected virtual void ApplyGift(Product product)
    {
        // Lives go through RequestsManager as a pack request. Every other source is used and
        // tracked directly.
        if (product.Source is LivesSource)
        {
            MonoSingleton<RequestsManager>.Instance.AddPackRequest(product);
        }
        else
        {
            product.Use();
            product.Track(ShopAction.Sourse2);
        }
    }
}
