/*
 * Holds the loaded special offers and segments, requests them from the server on construction and
 * again on Reset, and serves lookups, popups, bank entries and product lists built from them.
 * Every collection stays null until the first server response, so most members return early or
 * empty when _specialOffers is null. Views are reported to the server on first view and recorded
 * in IAP history, and a window-state report drives the main-scene refresh. OnPause reloads the
 * offers when the app resumes after a long enough pause.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.EventSystem;
using EventManager = Assets.Scripts.Core.EventSystem.EventManager;
using Assets.Scripts.Server;
using IAP;
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public partial class SpecialOffersController : IPaymentHandler, IEventHandler
{
    /// <summary>
    /// This is set only through ReportSpecialOfferWindowStateChange; while it is true, the
    /// automatic popup is suppressed.
    /// </summary>
    public bool _isOfferShownOnDefaultLocation { get; private set; }

    public Dictionary<string, SpecialOffer> _specialOffers { get; private set; }
    public Dictionary<string, OfferSegment> _segments { get; private set; }
    public List<SpecialOffer> _bankOffers { get; private set; }
    /// <summary>
    /// These are deferred queries over _specialOffers.Values, rebuilt after each load. They follow
    /// later changes to that dictionary and enumerate nothing after Reset clears it.
    /// </summary>
    public IEnumerable<SpecialOffer> _timedOffers { get; private set; }
    public IEnumerable<SpecialOffer> _combinedOffers { get; private set; }

    public bool IsForceOpen { get; set; }

    public SpecialOffersController()
    {
        // The response arrives through OnGotSpecialOffers, so offers are unavailable until that
        // callback runs.
        MonoSingleton<Server>.Instance.GetSpecialOffers(OnGotSpecialOffers);
        EventManager.AddHandler(this);
    }

    public void Reset()
    {
        // Nothing is cleared or re-requested before the first load has completed.
        if (_specialOffers == null)
        {
            return;
        }

        _specialOffers.Clear();
        _isOfferShownOnDefaultLocation = false;
        _segments.Clear();

        MonoSingleton<Server>.Instance.GetSpecialOffers(OnGotSpecialOffers);

        // The payment system is initialized here before the new response arrives;
        // OnGotSpecialOffers initializes it again when the response comes.
        MonoSingleton<IapController>.Instance.InitializePaymentSystem();
    }

    public SpecialOffer GetByKey(string key)
    {
        // Throws KeyNotFoundException for an unknown key; HasByKey checks without throwing.
        return _specialOffers[key];
    }

    public OfferSegment GetSegmentById(string id)
    {
        return _segments.ContainsKey(id) ? _segments[id] : null;
    }

    public bool HasByKey(string key)
    {
        if (_specialOffers == null)
        {
            return false;
        }

        return _specialOffers.ContainsKey(key);
    }

    public void UpdateSpecialOfferNotificationOnDefaultLocation()
    {
        TryShowRandomSpecialOfferOnLocation();

        bool showSaleNotification = ShowSpecialOfferNotificationOnLocation();

        // When no notification was shown, the sale notification is hidden; the popup attempt above
        // does not affect this.
        if (!showSaleNotification)
        {
            var gameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
            if (gameWindow != null)
            {
                gameWindow.notificationsPanel.saleNotificationContainer.HideNotification();
            }
        }
    }

    public void ShowRandomSpecialOffer(SpecialOfferLocation location)
    {
        if (_specialOffers == null)
        {
            return;
        }

        SpecialOffer specialOffer = GetOfferWithHighestPriority(location);
        if (specialOffer != null)
        {
            ShowSpecialOffer(specialOffer);
        }
    }

    public bool ShowSpecialOffer(SpecialOfferLocation location)
    {
        if (_specialOffers == null)
        {
            return false;
        }

        // Takes the first available offer in dictionary order, ignoring priority.
        SpecialOffer specialOffer =
            _specialOffers.Values.FirstOrDefault(x => x.IsAvailableOnLocation(location));
        return specialOffer != null && ShowSpecialOffer(specialOffer);
    }

    public bool ShowSpecialOffer(SpecialOffer offer)
    {
        var popup = GetSpecialOfferSO(offer);

        // Unity's object bool test is false when the asset is missing, and then nothing is shown.
        if (popup)
        {
            popup.ShowPopup(offer);

            // Free game-money offers are shown without a view event or a view record.
            if (offer.CurrencyType == CurrencyType.GameMoney && ((GameSpecialOffer) offer).Price == 0)
            {
                return true;
            }

            var storageIAPHistory = MonoSingleton<StorageController>.Instance.IAPHistory;
            // The "view" event is sent only on the first view the history knows of.
            if (!storageIAPHistory.IsOfferViewed(offer))
            {
                SendOffersEvent(offer, "view");
            }

            // A positive popup view limit at least the offer's Limit records a limited view
            // instead, which ShouldShowOffer checks. For example, limit 3 with Limit 2 is recorded
            // as limited, while limit 0 is always recorded as a normal view.
            if (popup.specialViewMaxLimit > 0 && popup.specialViewMaxLimit >= offer.Limit)
            {
                storageIAPHistory.AddOfferViewAsLimited(offer);
            }
            else
            {
                storageIAPHistory.AddOfferView(offer);
            }

            return true;
        }

        return false;
    }

    public void SendOffersEvent(ISpecialOffer offer, string eventId)
    {
        // Product offers report their USD price; all other offers report 0.
        var request = new SpecialOfferPurchaseRequest
        {
            postData = new SpecialOfferPurchaseRequestData
            {
                offerId = offer.Id,
                eventId = eventId,
                value = offer is ISpecialOfferProduct ? (offer as ISpecialOfferProduct).GetUSDPrice() : 0f
            }
        };

        GameServer.Instance.Post<SpecialOfferPurchaseRequestData, BaseServerResponse>(request);
    }

    public void InitBankOffers(SpecialOfferLocation location)
    {
        if (_specialOffers == null)
        {
            return;
        }

        // Bank entries are added in descending priority, and only offers whose popup asset loads
        // are kept in _bankOffers.
        IOrderedEnumerable<SpecialOffer> offers = _specialOffers.Values
            .Where(x => x.IsAvailableOnLocation(location)).OrderByDescending(x => x.Priority);

        _bankOffers = new List<SpecialOffer>();
        foreach (SpecialOffer specialOffer in offers)
        {
            SpecialOfferSO popup = GetSpecialOfferSO(specialOffer);

            if (popup)
            {
                popup.AddToBank(specialOffer);
                _bankOffers.Add(specialOffer);
            }
        }
    }

    public StoreSpecialOffer GetBankSpecialOffer(string originalProductKey)
    {
        if (_specialOffers == null)
        {
            return null;
        }

        // Returns the first match in dictionary order, or null.
        return _specialOffers.Values.FirstOrDefault(x => IsSpecialOfferForBankPopup(x, originalProductKey)) as
            StoreSpecialOffer;
    }

    public IEnumerable<ISpecialOfferProduct> GetSpecialOffersProducts()
    {
        if (_specialOffers == null)
        {
            yield break;
        }

        // Store offers are yielded themselves, and combined offers contribute only their store
        // mini-packs.
        foreach (SpecialOffer specialOffer in _specialOffers.Values)
        {
            if (specialOffer is StoreSpecialOffer iapSO)
            {
                yield return iapSO;
            }

            if (specialOffer is CombinedSpecialOffer groupSpecialOffer)
            {
                foreach (SpecialOfferMiniPack specialOfferMiniPack in groupSpecialOffer.miniPacks)
                {
                    if (specialOfferMiniPack is StoreSpecialOfferMiniPack storeSpecialOfferMiniPack)
                    {
                        yield return storeSpecialOfferMiniPack;
                    }
                }
            }
        }
    }

    public IEnumerable<ISpecialOfferProduct> GetProductsByLocation(SpecialOfferLocation location)
    {
        if (_specialOffers == null)
        {
            yield break;
        }

        foreach (SpecialOffer specialOffer in _specialOffers.Values)
        {
            if (!specialOffer.IsAvailableOnLocation(location))
            {
                continue;
            }

            // A store offer is yielded only when its flags equal the requested location exactly. A
            // combined offer's store mini-packs are yielded whenever the offer is available there.
            if (specialOffer.LocationFlags == location)
            {
                if (specialOffer is StoreSpecialOffer iapSO)
                {
                    yield return iapSO;
                }
            }

            if (specialOffer is CombinedSpecialOffer groupSpecialOffer)
            {
                foreach (SpecialOfferMiniPack specialOfferMiniPack in groupSpecialOffer.miniPacks)
                {
                    if (specialOfferMiniPack is StoreSpecialOfferMiniPack storeSpecialOfferMiniPack)
                    {
                        yield return storeSpecialOfferMiniPack;
                    }
                }
            }
        }
    }

    public SpecialOfferSO GetSpecialOfferSO(SpecialOffer offer)
    {
        // Each call asks the loader for the asset named by the offer's AssetName in "uibundle".
        return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<SpecialOfferSO>("uibundle", offer.AssetName, true);
    }

    public void ReportSpecialOfferWindowStateChange(bool isOpen)
    {
        // The flag is cleared before the refresh, so the refresh can open a new popup once the
        // window closes.
        _isOfferShownOnDefaultLocation = isOpen;
        if (!isOpen)
        {
            UpdateSpecialOfferNotificationOnDefaultLocation();

            IsForceOpen = false;
        }
    }

    public void UpdateTimedOffers()
    {
        if (_timedOffers != null)
        {
            foreach (SpecialOffer so in _timedOffers)
            {
                // Each expired offer triggers its own full refresh of popups and notifications.
                bool alreadyExpired = so.CheckExpiredNow();

                if (alreadyExpired)
                {
                    OnTimedOfferExpired(so);
                }
            }
        }
    }

    public void UpdateCombinedOffers()
    {
        UpdateOffers(_combinedOffers);
    }

    public void UpdateBankOffers()
    {
        UpdateOffers(_bankOffers);

        var bankPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
        // The bank popup is re-initialized after its entries are refreshed.
        bankPopup.OpenInit();
    }

    public void UpdateOffers(IEnumerable<SpecialOffer> offers)
    {
        if (offers != null)
        {
            foreach (SpecialOffer offer in offers)
            {
                var popup = GetSpecialOfferSO(offer);
                if (popup)
                {
                    popup.GetSpecialOfferPopup(offer).UpdateElements();
                }
            }
        }
    }

    public void OnPause(bool pauseStatus)
    {
        var currentTime = (int) Time.realtimeSinceStartup;
        var sleepTimeForUpdate = MonoSingleton<IapController>.Instance.settings.sleepTimeForUpdate;

        if (pauseStatus)
        {
            pauseTime = (int) Time.realtimeSinceStartup;
        }
        else
        {
            // Times are whole seconds since startup. A pause longer than sleepTimeForUpdate
            // triggers Reset, and values of -1 or below disable this. For example, with the pause
            // at 100, the resume at 400 and a setting of 120, 300 > 120 reloads the offers.
            if (currentTime - pauseTime > sleepTimeForUpdate)
            {
                if (sleepTimeForUpdate > -1)
                {
                    Reset();
                }
            }
        }
    }
}
