/*
 * Plain holder for bundle load data; the empty constructor sets nothing, so every field is filled
 * by the caller.
 */
using Assets.Scripts.Core;

public class DTOBundles
{
    public string buildVersion;
    public string environment;
    public string majorBundleVersion;
    public int duration;
    public int startTime;
    public int endTime;
    public string systemLanguage;

    public DTOBundles()
    {
    }
}
