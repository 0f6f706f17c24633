/// <summary>
/// Product action ids of player actions: a product picked up from a mail counts as received.
/// </summary>
public static class Extensions
{
    public static class Actions
    {
        public const int pickup_mail = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVE;
    }
}
