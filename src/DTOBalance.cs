/*
 * Holds a balance snapshot; the constructor creates empty currency and booster maps and records
 * the current match-3 level, leaving the other fields to the caller.
 */
using System.Collections.Generic;

public class DTOBalance
{
    public int levelId;
    public Dictionary<int, int> currency;
    public Dictionary<BoosterType, int> booster;
    public int totalFriendsCount;
    public bool isDepositor;

    public DTOBalance()
    {
        currency = new Dictionary<int, int>();
        booster = new Dictionary<BoosterType, int>();
        levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
    }
}
