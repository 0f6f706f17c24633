/// <summary>
/// Plain data record describing one purchasable skin option for a building.
/// </summary>
public class BuildingSkinOption
{
    public string BuildingId;
    public string Name;
    public int BackofficeId;
    public int Price;
    public int Rating;
    public bool Purchased;
    public string UISprite;
    public string GameworldSprite;
    public Shop.Status status;
    public string placement;
}
