/// <summary>
/// Plain holder for a share type and its screen and trigger sources.
/// </summary>
public class DTOShare
{
    public string type;
    public string screenSource;
    public string triggeredBy;
}
