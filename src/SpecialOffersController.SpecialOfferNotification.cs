/*
 * Picks which loaded offers to show in the main scene. One popup is chosen at random among the
 * highest-priority offers, and a row of sale notifications lists timed offers in descending
 * priority. Both combine the bank popup's location with a game flag and do nothing until offers
 * have loaded. ShouldShowOffer decides whether a timed offer may pop up again, using the same
 * view-limit test that ShowSpecialOffer uses when it records a view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Random = UnityEngine.Random;

public partial class SpecialOffersController
{
    private bool TryShowRandomSpecialOfferOnLocation()
    {
        if (_specialOffers == null)
        {
            return false;
        }

        if (!MonoSingleton<SceneLoader>.Instance.IsMainScene())
        {
            return false;
        }

        // This flag is set while an offer window is open, so no second popup is opened over it.
        if (_isOfferShownOnDefaultLocation)
        {
            return false;
        }

        var window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
        SpecialOffer so = GetOfferWithHighestPriority(window.Location() | SpecialOfferLocation.Game, ShouldShowOffer);
        if (so != null)
        {
            bool isShowed = ShowSpecialOffer(so);

            if (isShowed)
            {
                // First-show data is stored only when the popup actually opened.
                MonoSingleton<StorageController>.Instance.IAPHistory.SetFirstShowData(so);
            }

            return isShowed;
        }

        return false;
    }

    public bool ShouldShowOffer(SpecialOffer specialOffer)
    {
        // Offers that are not timed are never shown automatically. A timed offer qualifies if it
        // was never viewed, or if its popup asset has a positive view limit at least its Limit and
        // it has not yet been viewed as limited. For example, specialViewMaxLimit 3 with Limit 2
        // passes that test, while 0, or 1 with Limit 2, does not.
        if (specialOffer.IsTimedOffer())
        {
            if (!MonoSingleton<StorageController>.Instance.IAPHistory.IsOfferViewed(specialOffer))
            {
                return true;
            }

            var so = GetSpecialOfferSO(specialOffer);
            if (so != null && so.specialViewMaxLimit > 0 && so.specialViewMaxLimit >= specialOffer.Limit &&
                !MonoSingleton<StorageController>.Instance.IAPHistory.IsOfferViewedAsLimited(specialOffer))
            {
                return true;
            }
        }

        return false;
    }

    private bool ShowSpecialOfferNotificationOnLocation()
    {
        if (_specialOffers == null)
        {
            return false;
        }

        if (!MonoSingleton<SceneLoader>.Instance.IsMainScene())
        {
            return false;
        }

        var gameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        // Any existing notification is hidden first, so the panel shows only the results of this
        // pass.
        gameWindow.notificationsPanel.saleNotificationContainer.HideNotification();

        var bankPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");

        IEnumerable<SpecialOffer> orderedOffers =
            GetOffersByPriority(bankPopup.Location() | SpecialOfferLocation.GameNotification,
                x => x.IsTimedOffer());
        if (orderedOffers == null)
        {
            return false;
        }

        int count = 0;
        var maxNotificationsCount = MonoSingleton<IapController>.Instance.settings.maxNotificationsCount;
        // Offers without a popup asset or a notification name are skipped without being counted.
        // The loop stops once maxNotificationsCount notifications have been shown.
        foreach (SpecialOffer specialOffer in orderedOffers)
        {
            var popup = GetSpecialOfferSO(specialOffer);

            if (popup != null && !string.IsNullOrEmpty(popup.saleNotificationName))
            {
                popup.ShowNotificationItem(specialOffer);
                ++count;
            }

            if (count >= maxNotificationsCount)
            {
                break;
            }
        }

        return count > 0;
    }

    public SpecialOffer GetOfferWithHighestPriority(SpecialOfferLocation location,
        Func<SpecialOffer, bool> predicate = null)
    {
        if (_specialOffers == null)
        {
            return null;
        }

        SpecialOffer[] maxPriorityOffers = GetOffersWithHighestPriority(location);

        if (maxPriorityOffers.Length == 0)
        {
            return null;
        }

        // The predicate filters only the top-priority group. With priorities 5, 5 and 3, if both
        // 5s fail the predicate, the result is null rather than the offer with priority 3.
        if (predicate != null)
        {
            maxPriorityOffers = maxPriorityOffers.Where(predicate).ToArray();
        }

        SpecialOffer so = null;
        if (maxPriorityOffers.Length > 0)
        {
            so = maxPriorityOffers[Random.Range(0, maxPriorityOffers.Length)];
        }

        return so;
    }

    private SpecialOffer[] GetOffersWithHighestPriority(SpecialOfferLocation location)
    {
        if (_specialOffers == null)
        {
            return null;
        }

        SpecialOffer[] maxPriorityOffers = _specialOffers.Values
            .Where(x => x.IsAvailableOnLocation(location)).ToArray();

        if (maxPriorityOffers.Length > 0)
        {
            // Every offer tied at the maximum is kept; a location with no offers yields an empty
            // array.
            var maxPriority = maxPriorityOffers.Max(x => x.Priority);
            maxPriorityOffers = maxPriorityOffers.Where(x => x.Priority == maxPriority).ToArray();
        }

        return maxPriorityOffers;
    }

    private IEnumerable<SpecialOffer> GetOffersByPriority(SpecialOfferLocation location,
        Func<SpecialOffer, bool> predicate = null)
    {
        if (_specialOffers == null)
        {
            return null;
        }

        // The query is deferred, so it reads the dictionary only when enumerated.
        // OrderByDescending keeps dictionary order among equal priorities.
        IEnumerable<SpecialOffer> orderedOffers = _specialOffers.Values
            .Where(x => x.IsAvailableOnLocation(location));

        if (predicate != null)
        {
            orderedOffers = orderedOffers.Where(predicate);
        }

        orderedOffers = orderedOffers.OrderByDescending(x => x.Priority);

        return orderedOffers;
    }
}
