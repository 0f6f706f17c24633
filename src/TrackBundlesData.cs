/// <summary>
/// Plain data holder for bundle analytics: versions, environment, timing values and system
/// language.
/// </summary>
public class TrackBundlesData
{
    public string buildVersion;
    public string environment;
    public string majorBundleVersion;

    public int duration;
    public int startTime;
    public int endTime;

    public string systemLanguage;

    public TrackBundlesData() { }
}
