/*
 * Base leaderboard view; SetData does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class UIChampionsTournamentLeaderboard : MonoBehaviour
{
    public virtual void SetData(Tournaments.Network.ChampionsTournamentLeaderboardData leaderBoardData)
    {
    }
}
