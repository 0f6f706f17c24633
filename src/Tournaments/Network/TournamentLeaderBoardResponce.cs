/*
 * Server reply holding leaderboard entries in an array, with the base status fields.
 */
using System;


namespace Tournaments.Network
{
    [Serializable]
    public class TournamentLeaderBoardResponce : BaseServerResponce
    {
        public TournamentLeaderBoardData[] data;
    }
}
