/*
 * Rate-app event data. Only the two-argument constructor reads levelId; the parameterless one
 * leaves it at 0.
 */
using Match3Engine;

public class TrackRateAppData
{
    public string screenSource;
    public string triggeredBy;
    public int levelId;

    public TrackRateAppData() { }

    public TrackRateAppData(string screenSource, string triggeredBy)
    {
        this.screenSource = screenSource;
        this.triggeredBy = triggeredBy;
        levelId = MonoSingleton<GameController>.Instance.GetMatch3Level(string.Empty, Match3Type.Default);
    }
}
