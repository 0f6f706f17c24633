/// <summary>
/// Records an item and category with the player's coin balance and match-3 level; the parameterless
/// constructor leaves all four fields at their defaults.
/// </summary>
public class DTOCoins
{
    public string itemId;
    public string categoryId;

    //Params
    public int levelId;
    public int coinsBalance;

    public DTOCoins()
    {
    }

    public DTOCoins(string itemId, string categoryId)
    {
        this.itemId = itemId;
        this.categoryId = categoryId;
        coinsBalance = MonoSingleton<GameController>.Instance.GetCoins();
        levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
    }
}
