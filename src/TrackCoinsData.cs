/*
 * Coin event data with item and category ids, current coin balance and both level values.
 */
using Match3Engine;

public class TrackCoinsData
{
    public string itemId;
    public string categoryId;
    public int levelId;
    public int levelMatId;
    public int coinsBalance;

    /// <summary>
    /// Leaves every field at its default; the two-argument constructor instead reads coins and
    /// levels from GameController.
    /// </summary>
    public TrackCoinsData() { }

    public TrackCoinsData(string itemId, string categoryId) {
        this.itemId = itemId;
        this.categoryId = categoryId;
        coinsBalance = MonoSingleton<GameController>.Instance.GetCoins();
        levelId = MonoSingleton<GameController>.Instance.GetMatch3Level(string.Empty, Match3Type.Default);
        levelMatId = MonoSingleton<GameController>.Instance.GetMatch3Level("Materials", Match3Type.Additional);
    }
}
