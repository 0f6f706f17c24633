/// <summary>
/// Records a location id and action with the current match-3 level; the parameterless constructor
/// leaves all three fields unset.
/// </summary>
public class DTOLocation
{
    public string locationId;
    public string actionId;

    //Params
    public int levelId;

    public DTOLocation()
    {
    }

    public DTOLocation(string locationId, string actionId)
    {
        this.locationId = locationId;
        this.actionId = actionId;
        this.levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
    }
}
