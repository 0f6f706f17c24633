/*
 * Loads the offer catalogue from a server JSON response into the segment and offer dictionaries,
 * then builds the timed and combined views from it. OnGotSpecialOffers is the server callback: it
 * parses the response on success, logs any parse error, and starts the payment system in every
 * case.
 */
using Assets.Scripts.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SpecialOffersController
{
    private void AddOffersByJson(string jsonString)
    {
        // Fresh dictionaries replace the old ones before parsing. A failure part-way through
        // leaves only the entries added before it, and a repeated id makes Dictionary.Add throw
        // into the caller's catch.
        _specialOffers = new Dictionary<string, SpecialOffer>();
        _segments = new Dictionary<string, OfferSegment>();

        SimpleJSON.JSONNode results = SimpleJSON.JSONNode.Parse(jsonString);
        SimpleJSON.JSONClass data = results["data"] as SimpleJSON.JSONClass;

        SimpleJSON.JSONNode segments = data["segments"];
        for (int i = 0; i < segments.Count; i++)
        {
            OfferSegment offerSegment = OfferSegment.CreateSegmentByJSON(segments[i]);
            _segments.Add(offerSegment.Id, offerSegment);
        }

        SimpleJSON.JSONNode offersList = data["list"];
        for (int i = 0; i < offersList.Count; i++)
        {
            SpecialOffer specialOffer = SpecialOffer.CreateSpecialOfferByJSON(offersList[i]);
            if (specialOffer != null)
            {
                _specialOffers.Add(specialOffer.Id, specialOffer);
            }
        }

        // These run last so that their queries bind to the dictionary that was just filled.
        FindTimedOffers();
        FindCombinedOffers();
    }
    
    private void OnGotSpecialOffers(bool success, string resp)
    {
        if (success)
        {
            try
            {
                AddOffersByJson(resp);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }

        MonoSingleton<IapController>.Instance.InitializePaymentSystem();
    }

    private bool IsSpecialOfferForBankPopup(SpecialOffer specialOffer, string originalProductKey)
    {
        StoreSpecialOffer iapSO = specialOffer as StoreSpecialOffer;
        if (iapSO != null)
        {
            return originalProductKey.Equals(iapSO.PreviousProductKey) &&
                   iapSO.IsAvailableOnLocation(SpecialOfferLocation.Bank);
        }

        return false;
    }
}
