namespace Chests
{
    /// <summary>
    /// Product action ids for products received from chests: a chest's contents count as a reward.
    /// </summary>
    public static class ReceiveTag
    {
        public const int ChestReward = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD;
    }
}
