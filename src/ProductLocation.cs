/// <summary>
/// Product action ids by where a product was received; a gift handed out in a cut-scene counts
/// as a reward.
/// </summary>
public static class ProductLocation
{
    public const int Cutscene = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD;
}
