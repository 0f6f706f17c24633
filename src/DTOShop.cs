/// <summary>
/// Plain holder for a shop item, the amount spent, its currency type and its category.
/// </summary>
public class DTOShop
{
    public string itemId;
    public int spentCount;
    public SoftCurrencyType currencyType;
    public string categoryId;
}
