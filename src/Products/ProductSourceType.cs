namespace Products
{
    /// <summary>
    /// Product ids of the reported product movements by kind of product (the id of the coins
    /// product is 1).
    /// </summary>
    public enum ProductSourceType
    {
        Coins = AnalyticsConstants.GS_PRODUCT_GOLD_ID
    }
}
