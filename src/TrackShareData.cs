/// <summary>
/// Share event data: share type, screen source and trigger, all set by the caller.
/// </summary>
public class TrackShareData
{
    public string type;
    public string screenSource;
    public string triggeredBy;

    public TrackShareData() { }
}
