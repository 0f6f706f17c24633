/// <summary>
/// Carries an A/B group label; PARAM_AB_GROUP names its key.
/// </summary>
public class DTOABGroup
{
    public const string PARAM_AB_GROUP = "ab_group";

    public string ab_group;
    public DTOABGroup(string _ab_group)
    {
        ab_group = _ab_group;
    }
}
