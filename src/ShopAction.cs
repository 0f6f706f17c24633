/// <summary>
/// Product action ids of rewards the player is given by the game itself (day and chapter
/// completion, daily bonus): they count as received as a reward.
/// </summary>
public static class ShopAction
{
    public const int Sourse2 = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD;
}
