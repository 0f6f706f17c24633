/// <summary>
/// Product ids sent to analytics as productId, by product name; the values are the server's
/// product ids in AnalyticsConstants.
/// </summary>
public enum ProductID
{
    BoosterHammer = AnalyticsConstants.GS_PRODUCT_BOOSTER_HAMMER_ID
}
