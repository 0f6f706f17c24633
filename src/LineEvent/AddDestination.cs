namespace LineEvent
{
    /// <summary>
    /// Where line event rewards go, as product action ids: a progress reward counts as a reward.
    /// </summary>
    public static class AddDestination
    {
        public static class ProgressRewardType
        {
            public const int HappyHour = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD;
        }
    }
}
