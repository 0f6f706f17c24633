/*
 * Daily bonus event data: the bonus day plus both level values, read from GameController on
 * construction.
 */
using Match3Engine;

public class TrackDailyBonus
{
    public int day;
    public int levelId;
    public int levelMatId;
    public TrackDailyBonus(int day)
    {
        this.day = day;
        levelId = MonoSingleton<GameController>.Instance.GetMatch3Level(string.Empty, Match3Type.Default);
        levelMatId = MonoSingleton<GameController>.Instance.GetMatch3Level("Materials", Match3Type.Additional);
    }
}
