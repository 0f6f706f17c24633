/// <summary>
/// Product action ids by how an in-app item was opened: lives opened from a gift request count
/// as received.
/// </summary>
public static class Stats
{
    public static class IAPAnalytic
    {
        public static class OpenSource
        {
            public const int Lives = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVE;
        }
    }
}
