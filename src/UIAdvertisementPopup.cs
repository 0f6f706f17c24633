/*
 * Popup that offers a row of gift cards after an ad, for a given placement. OpenPopup stores the
 * placement, and OpenWindow calls Init, which gives each gift a randomly weighted product from the
 * pack named by PackName. Init also subscribes a shared click action that turns off every gift
 * button after the first click. When a gift calls back, the window closes, and after a 0.766 s
 * delay the gift is applied. A currency reward is used directly and tracked as coins received; any
 * other reward is queued as a pack request. Ad analytics are tracked in both cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Assets.Scripts.Core;

using Products;

using Facebook.Unity;

using Match3Engine;
using Ads;

using Random = UnityEngine.Random;

public class UIAdvertisementPopup : UIPopupWindow
{
    #region FIELDS

    [Header("AdvertisementPopup")]
    public GameObject layout;
    public List<UIAnimatedProduct> gifts;

    protected WeightedProductsPack giftsPack;

    private UnityAction giftClick;

    private string placement;
    #endregion

    #region PROPERTIES
    public virtual List<UIAnimatedProduct> Gifts
    {
        get
        {
            // The list is built only when gifts is null: it holds every direct child of layout
            // that has a UIAnimatedProduct component, in child order.
            if (gifts == null)
            {
                gifts = new List<UIAnimatedProduct>();

                for (int i = 0, n = layout.transform.childCount; i < n; i++)
                {
                    UIAnimatedProduct item = layout.transform.GetChild(i).GetComponent<UIAnimatedProduct>();

                    if (item)
                    {
                        gifts.Add(item);
                    }
                }
            }

            return gifts;
        }
    }

    /// <summary>
    /// Virtual so a subclass can draw gifts from another pack; GiftsPack uses this value as the
    /// storage key.
    /// </summary>
    public virtual string PackName
    {
        get
        {
            return "AdsGifts";
        }
    }

    /// <summary>
    /// Cached on first read from the game's pack storage under PackName.
    /// </summary>
    public virtual WeightedProductsPack GiftsPack
    {
        get
        {
            if (giftsPack == null)
            {
                // Caching happens only once a non-null pack is returned; a null result is looked
                // up again on the next read.
                giftsPack = MonoSingleton<GameController>.Instance.ProductPackStorage.GetPack<WeightedProductsPack>(PackName);
            }

            return giftsPack;
        }
    }

    public string Placement { get => placement; set => placement = value; }
    #endregion

    #region METHODS

    public override void OpenWindow()
    {
        base.OpenWindow();

        Init();
    }

    protected virtual void Init()
    {
        // The first click makes every gift button non-interactable, so only one gift can be
        // picked.
        giftClick = () =>
        {
            Gifts.ForEach(x =>
            {
                EnableGift(x, false);
                giftClick = null;
            });
        };

        // This must run after giftClick is assigned, because InitGift subscribes the current
        // giftClick value to each button.
        Gifts.ForEach(x => InitGift(x));
    }

    public virtual void OpenPopup(string placement, System.Action<PopupCallbackParameters> callback, bool queue = false)
    {
        base.OpenPopup(callback, queue);
        this.placement = placement;
    }

    protected virtual Product GetOrigin()
    {
        return GiftsPack.WeightedProducts.GetRandomWeightedItem();
    }

    /// <summary>
    /// The request refers to the reward by its pack key and product id (a pack request).
    /// </summary>
    protected virtual RequestInfo GetRequest(UIBaseProduct gift)
    {
        return new PackRequestInfo((Product)gift.Origin);
    }

    protected virtual void InitGift(UIAnimatedProduct gift)
    {
        // Each gift makes its own weighted draw from GiftsPack.
        gift.Origin = GetOrigin();

        gift.giftButton.onClick.AddListener(giftClick);
        gift.gameObject.SetActive(true);

        // The gift reports back through OnGiftCallback, which closes the popup and applies the
        // reward.
        gift.callback = OnGiftCallback;
        gift.CloseGift();

        EnableGift(gift, true);
    }

    protected virtual void OnGiftCallback(UIAnimatedProduct gift)
    {
        // Closing first hides all gifts and clears their callbacks, so no other gift can call back
        // afterwards; the reward is applied only after the delay.
        CloseWindowAction();

        InvokeHelper.Invoke(() => ApplyGift(gift), 0.766f);
    }

    protected virtual void ApplyGift(UIAnimatedProduct gift)
    {
        if (gift.Origin.Source is CurrencySource)
        {
            gift.Origin.Use();
            TrackCoinsAnalytics(gift);
        }
        else
        {
            // The base GetRequest casts the gift's Origin to Product and wraps it in a
            // PackRequestInfo.
            RequestInfo request = GetRequest(gift.Gift);

            MonoSingleton<RequestsManager>.Instance.AddPackRequest(request.Product);
        }
        // Runs for both currency and pack rewards.
        TrackAdsAnalytics(gift);
    }

    protected virtual void TrackCoinsAnalytics(UIAnimatedProduct gift)
    {
        // The placement given to OpenPopup is passed along as the tracking source.
        gift.Origin.Track(AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD, placement);
        TrackCoinsData data = new TrackCoinsData("gift", "ads");
        // TrackCoinsData's two-argument constructor also reads the current coin balance and level
        // values.
        MonoSingleton<AnalyticsController>.Instance.TrackCoinsReceived(gift.Origin.Count, data);
    }

    protected virtual void TrackAdsAnalytics(UIAnimatedProduct gift)
    {
        // target and sourceTypeId are fixed values; rewardType and rewardCount come from the
        // chosen product, and the TrackAdData constructor fills in the level fields.
        TrackAdData trackAdData = new TrackAdData()
        {
            target = "Coins",
            end = true,
            rewardType = gift.Origin.Source.ProductName,
            rewardCount = gift.Origin.Count,
            sourceTypeId = "match3_end_lives",
            isDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor()
        };

        MonoSingleton<AnalyticsController>.Instance.TrackAd(trackAdData);
    }

    protected void EnableGift(UIAnimatedProduct gift, bool state)
    {
        gift.giftButton.interactable = state;
    }

    public void CloseWindowAction()
    {
        PopupCallbackParameters parameters = new PopupCallbackParameters();

        // Deactivating the gifts and clearing their callbacks stops any further OnGiftCallback
        // once the window starts closing.
        Gifts.ForEach(x =>
        {
            x.gameObject.SetActive(false);
            x.callback = null;
        });

        CloseWindow(parameters);
    }
    #endregion
}

/// <summary>
/// Ad event data; the constructor reads both level values from GameController, and callers set the
/// rest, as TrackAdsAnalytics does.
/// </summary>
public class TrackAdData
{
    public string target;
    public bool end;
    public string rewardType;
    public int rewardCount;
    public string sourceTypeId;
    public bool isDepositor;
    public int levelId;
    public int levelMatId;
    public TrackAdData()
    {
        levelId = MonoSingleton<GameController>.Instance.GetMatch3Level(string.Empty, Match3Type.Default);
        levelMatId = MonoSingleton<GameController>.Instance.GetMatch3Level("Materials", Match3Type.Additional);
    }
}
