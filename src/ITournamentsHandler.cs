/// <summary>
/// Analytics handler for tournament updates, ends, clicks, and tutorial steps identified by an int.
/// </summary>
public interface ITournamentsHandler : IAnalyticsHandler
{
    void TournamentUpdate(TrackTournamentData data);
    void TournamentEnd(DTOTournamentEnd data);
    void TournamentClickOn(TrackTournamentData data);
    void TournamentTutorSeq(int tutorialStepId);
}
