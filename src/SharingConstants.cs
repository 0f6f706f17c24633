/// <summary>
/// String constants naming the sharing contexts: location, match-3, enclosure and zoo.
/// </summary>
public static class SharingConstants
{
    public const string SHARING_LOCATION = "Location";
    public const string SHARING_MATCH3 = "Match3";
    public const string SHARING_ENCLOSURE = "Enclosure";
    public const string SHARING_ZOO = "Zoo";
}
