/// <summary>
/// Analytics handler for team tournament end, tournament progress, stage end and show-up events.
/// </summary>
public interface ITeamTournamentHandler : IAnalyticsHandler
{
    void TeamTournamentEnd(DTOTeamTournamentEnd data);
    void TournamentProgress(DTOTournamentProgress data);

    void TournamentStageEnd(DTOTournamentStageEnd data);
    void TournamentShowUp(DTOTournamentShowUp data);
}
