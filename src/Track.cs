/// <summary>
/// Product action ids by the event part a product came from: a gift event spin's prize counts as
/// a reward.
/// </summary>
public static class Track
{
    public static class EventPartSource
    {
        public const int BiGiftEventSpin = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD;
    }
}
