/*
 * Data for a Facebook lives event. Currency starts empty, and the two level values are read from
 * GameController when the object is constructed.
 */
using System.Collections.Generic;

using Match3Engine;

public class TrackFBLivesData
{
    public int levelId;
    public int levelMatId;

    public Dictionary<int, int> currency;
    public bool isDepositor;

    public int selectedFriendsCount;
    public int totalFriendsCount;

    public TrackFBLivesData()
    {
        currency = new Dictionary<int, int>();
        levelId = MonoSingleton<GameController>.Instance.GetMatch3Level(string.Empty, Match3Type.Default);
        levelMatId = MonoSingleton<GameController>.Instance.GetMatch3Level("Materials", Match3Type.Additional);
    }
}
