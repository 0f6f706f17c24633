/*
 * Holds a balance analytics snapshot: currency amounts keyed by int id, booster counts by
 * BoosterType, a friend count and a depositor flag. The constructor reads both level fields from
 * GameController when the object is created.
 */
using System.Collections.Generic;

using Match3Engine;

public class TrackBalanceData
{
    public int levelId;
    public int levelMatId;

    public Dictionary<int, int> currency;

    public Dictionary<BoosterType, int> booster;

    public int totalFriendsCount;
    public bool isDepositor;

    public TrackBalanceData()
    {
        currency = new Dictionary<int, int>();
        booster = new Dictionary<BoosterType, int>();

        levelId = MonoSingleton<GameController>.Instance.GetMatch3Level(string.Empty, Match3Type.Default);
        levelMatId = MonoSingleton<GameController>.Instance.GetMatch3Level("Materials", Match3Type.Additional);
    }
}
