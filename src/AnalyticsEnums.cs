/// <summary>
/// Kinds the web analytics account is created with: the social network and the client the game
/// runs as. The value comes from the analytics settings asset and is sent as a number; the code
/// names no particular value.
/// </summary>
public static class AnalyticsEnums
{
    public enum SNTypeEnum
    {
    }

    public enum ClientType
    {
    }
}
