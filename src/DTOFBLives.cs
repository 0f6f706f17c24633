/*
 * Holds a lives snapshot; the constructor creates an empty currency map and reads the current
 * match-3 level, and the other fields are set by the caller.
 */
using System.Collections.Generic;

public class DTOFBLives
{
    public int levelId;
    public Dictionary<int, int> currency;
    public bool isDepositor;
    public int selectedFriendsCount;
    public int totalFriendsCount;

    public DTOFBLives()
    {
        currency = new Dictionary<int, int>();
        levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
    }
}
