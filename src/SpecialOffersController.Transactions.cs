/*
 * Handles payment results for offer products and maps product keys back to offers or combined
 * mini-packs. On a pending purchase, the offer's product data is saved to the products storage; on
 * authorization, a "buy" event is posted. When no loaded offer matches the key, an authorized
 * purchase is still reported, using the product key as the offer id.
 */
using Assets.Scripts.Core;
using IAP;

public partial class SpecialOffersController : IPaymentHandler
{
    /// <summary>
    /// Whole offers are searched before combined mini-packs, and the first match wins. Returns null
    /// if called before offers have loaded.
    /// </summary>
    public ISpecialOffer GetSpecialOfferByProductKey(string productKey)
    {
        if (_specialOffers != null)
        foreach (SpecialOffer offer in _specialOffers.Values)
        {
            ISpecialOfferProduct productOffer = offer as ISpecialOfferProduct;
            if (productOffer != null && productOffer.GetProductKey() == productKey)
            {
                return offer;
            }
        }

        if (_combinedOffers != null)
        foreach (SpecialOffer offer in _combinedOffers)
        {
            // Entries in _combinedOffers are filtered to CombinedSpecialOffer, so this cast does
            // not yield null.
            foreach (SpecialOfferMiniPack miniPack in (offer as CombinedSpecialOffer).miniPacks)
            {
                ISpecialOfferProduct productOffer = miniPack as ISpecialOfferProduct;
                if (productOffer != null && productOffer.GetProductKey() == productKey)
                {
                    return miniPack;
                }
            }
        }

        return null;
    }
    
    public void SendTransaction(IAPProduct iapProduct)
    {
    }

    public void ResultTransaction(IAPProduct iapProduct, TXN_RESULT result, string purchaseName, string paymentId,
        bool test = false)
    {
        if (iapProduct.IsOfferProduct)
        {
            // Non-offer products, and results other than Pending and Authorized, are ignored.
            if (result == TXN_RESULT.Pending || result == TXN_RESULT.Authorized)
            {
                var offer = GetSpecialOfferByProductKey(iapProduct.Key);
                if (offer != null)
                {
                    if (result == TXN_RESULT.Pending)
                    {
                        var spod = new SpecialOfferProductData(offer as ISpecialOfferProduct);
                        MonoSingleton<IapController>.Instance.ProductsStorage.SaveOfferProduct(spod);
                    }

                    if (result == TXN_RESULT.Authorized)
                    {
                        // SendOffersEvent attaches the USD price when the match is a product
                        // offer.
                        SendOffersEvent(offer, "buy");
                    }
                }
                else
                {
                    if (result == TXN_RESULT.Authorized)
                    {
                        // With no offer to pass to SendOffersEvent, the request is built here from
                        // the product's key and USD price.
                        var request = new SpecialOfferPurchaseRequest
                        {
                            postData = new SpecialOfferPurchaseRequestData
                            {
                                offerId = iapProduct.Key,
                                eventId = "buy",
                                value = iapProduct.PriceUSD
                            }
                        };

                        GameServer.Instance.Post<SpecialOfferPurchaseRequestData, BaseServerResponse>(request);
                    }
                }
            }
        }
    }
}
