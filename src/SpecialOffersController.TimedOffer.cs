/*
 * Builds deferred queries over the loaded offers for the timed and combined subsets. When a timed
 * offer expires, it refreshes the main-scene popup and notifications.
 */
using System.Linq;
using UnityEngine;

public partial class SpecialOffersController
{
    private void FindTimedOffers()
    {
        if (_specialOffers == null)
        {
            return;
        }

        _timedOffers = _specialOffers.Values.Where(x => x.IsTimedOffer());
    }

    private void FindCombinedOffers()
    {
        if (_specialOffers == null)
        {
            return;
        }

        _combinedOffers = _specialOffers.Values.Where(x => x is CombinedSpecialOffer);
    }

    private void OnTimedOfferExpired(SpecialOffer so)
    {
        UpdateSpecialOfferNotificationOnDefaultLocation();

        Debug.Log("OFFER EXPIRED " + so.Id);
    }
}
