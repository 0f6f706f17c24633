/// <summary>
/// Analytics codes of the instruments (products) the player gets: how a product was received,
/// given as the product action id that Product.Track sends.
/// </summary>
public static class InstrumentManager
{
    public static class AnalyticsTracker
    {
        public static class RecieveMethodType
        {
            /// <summary>
            /// Received as a gift or help request from another player.
            /// </summary>
            public const int Request = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVE;
        }
    }
}
