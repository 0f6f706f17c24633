/*
 * Response type holding an array of UserTournamentData, plus the base status fields inherited from
 * BaseServerResponce.
 */
namespace Tournaments.Network
{
    public class TournamentsScoreResponce : BaseServerResponce
    {
        public UserTournamentData[] data;
    }
}
