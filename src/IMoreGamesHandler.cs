
/// <summary>
/// Analytics handler for more-games open and action events, both using DTOMoreGames.
/// </summary>
public interface IMoreGamesHandler :IAnalyticsHandler
{
    void MoreGamesOpen(DTOMoreGames data);
    void MoreGamesAction (DTOMoreGames data);
}
