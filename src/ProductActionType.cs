/// <summary>
/// Product action ids (the product_action_id of product movements) for rewards claimed from a
/// task and coins lost to a failed level deal.
/// </summary>
public static class ProductActionType
{
    public const int ClaimReward = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD;
    public const int Loose = AnalyticsConstants.GS_PRODUCT_ACITON_SPEND;
}
