/*
 * Data for a business action event; currencySpent maps currency id to amount and starts empty.
 */
using System.Collections.Generic;

public class TrackBusinessData
{
    public string businessId;
    public string actionId;
    public int level;
    public Dictionary<int, int> currencySpent;

    public TrackBusinessData() {
        currencySpent = new Dictionary<int, int>();
    }
}
