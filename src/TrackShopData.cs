/// <summary>
/// Shop spend event data: item, amount spent, currency type and category.
/// </summary>
public class TrackShopData
{
    public string itemId;
    public int spentCount;
    public SoftCurrencyType currencyType;
    public string categoryId;

    public TrackShopData() { }
}
