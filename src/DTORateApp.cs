/// <summary>
/// Records where a rate prompt came from along with the current level; the parameterless
/// constructor leaves all three fields unset.
/// </summary>
public class DTORateApp
{
    public string screenSource;
    public string triggeredBy;
    public int levelId;

    public DTORateApp() {}

    public DTORateApp(string screenSource, string triggeredBy)
    {
        this.screenSource = screenSource;
        this.triggeredBy = triggeredBy;
        this.levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
    }
}
