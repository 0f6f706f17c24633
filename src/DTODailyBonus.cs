/// <summary>
/// Records the bonus day passed in with the current match-3 level.
/// </summary>
public class DTODailyBonus
{
    public int day;
    public int levelId;

    public DTODailyBonus(int day)
    {
        this.day = day;
        this.levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
    }
}
