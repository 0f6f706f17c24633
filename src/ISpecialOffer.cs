/// <summary>
/// Special offer contract: it checks availability for a SpecialOfferLocation and is consumed
/// through Use. It exposes priority, id, percent, products pack, location flags, one-time purchase
/// and limit, and localized old and new prices. It also reports timed-offer state such as expiry,
/// seconds left and sold-out.
/// </summary>
public interface ISpecialOffer
{
    bool IsAvailableOnLocation(SpecialOfferLocation location);
    void Use();

    int Priority { get; }

    string GetLocalizedOldPriceText();
    string GetLocalizedNewPriceText();
    float GetLocalizedNewPriceValue();

    Products.ProductsPack ProductsPack { get; }
    SpecialOfferLocation LocationFlags { get; }
    bool OneTimePurchase { get; }
    string Id { get; }
    int Percent { get; }

    bool IsTimedOffer();

    bool Expired { get; }

    bool IsSoldOut();
    int GetSecondsLeft();
    string GetPurchaseName();

    int Limit { get; }
}
