/*
 * Location event data. The two-argument constructor also reads both level values from
 * GameController; the parameterless one leaves every field at its default.
 */
using Match3Engine;

public class TrackLocationData
{
    public string locationId;
    public string actionId;
    public int levelId;
    public int levelMatId;

    public TrackLocationData() { }

    public TrackLocationData(string locationId, string actionId) {
        this.locationId = locationId;
        this.actionId = actionId;
        levelId = MonoSingleton<GameController>.Instance.GetMatch3Level(string.Empty, Match3Type.Default);
        levelMatId = MonoSingleton<GameController>.Instance.GetMatch3Level("Materials", Match3Type.Additional);
    }
}
