/// <summary>
/// Analytics codes of the game economy. Transaction sub-targets are the product action ids of
/// product movements: a product given for watching an ad counts as received as a reward.
/// </summary>
public static class GameEconomy
{
    public static class Debug
    {
        public enum TransactionSubTargetType
        {
            AdvertisementReward = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD
        }
    }
}
