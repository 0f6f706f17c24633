/*
 * Data for a level and currency mismatch event, with old and new values side by side. Both
 * currency maps start empty.
 */
using System.Collections.Generic;

public class TrackUnsyncData
{
    public int levelIdOld;
    public int levelMatIdOld;
    public int levelIdNew;
    public int levelMatIdNew;
    public Dictionary<int, int> currencyOld;
    public Dictionary<int, int> currencyNew;

    public bool isDepositor;

    public TrackUnsyncData()
    {
        currencyOld = new Dictionary<int, int>();
        currencyNew = new Dictionary<int, int>();
    }
}
