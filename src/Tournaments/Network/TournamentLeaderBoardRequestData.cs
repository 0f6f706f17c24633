/*
 * Serializable leaderboard request body: a type string and whether all users are included.
 */
using System;

namespace Tournaments.Network
{
    [Serializable]
    public class TournamentLeaderBoardRequestData : JSONUtilityData
    {
        public string type;
        public bool isAllUsers;
    }
}
