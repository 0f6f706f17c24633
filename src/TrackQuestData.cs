/*
 * Quest task event data. currencySpent and currencyBalance start empty, and both level values are
 * read from GameController when the object is constructed, so they show the state at creation and
 * not when the event is sent.
 */
using System.Collections.Generic;

using Match3Engine;

public class TrackQuestData
{
    public string taskId;
    public string taskType;
    public string taskActionId;
    public Dictionary<int, int> currencySpent;
    public int levelId;
    public int levelMatId;
    public bool locationUnlocked;
    public Dictionary<int, int> currencyBalance;

    public TrackQuestData()
    {
        currencySpent = new Dictionary<int, int>();
        currencyBalance = new Dictionary<int, int>();

        levelId = MonoSingleton<GameController>.Instance.GetMatch3Level(string.Empty, Match3Type.Default);
        levelMatId = MonoSingleton<GameController>.Instance.GetMatch3Level("Materials", Match3Type.Additional);
    }
}
