/// <summary>
/// Offer pack exposing the ISpecialOffer it belongs to through ParrentOffer.
/// </summary>
public interface IOfferMiniPack
{
    ISpecialOffer ParrentOffer { get; }
}
