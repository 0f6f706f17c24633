/// <summary>
/// Ad event payload; the constructor fills only levelId from the current match-3 level.
/// </summary>
public class DTOAd
{
    public string target;
    public bool end;
    public string rewardType;
    public int rewardCount;
    public string sourceTypeId;
    public bool isDepositor;
    public int levelId;

    public DTOAd()
    {
        levelId = MonoSingleton<GameController>.Instance.GetMatch3Level(string.Empty);
    }
}
