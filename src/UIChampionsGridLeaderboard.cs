/*
 * Fills a bracket view in which each round widget shows one round's battles.
 */
using Tournaments.Network;
using UnityEngine;

public class UIChampionsGridLeaderboard : UIChampionsTournamentLeaderboard
{
	[SerializeField]
	private UIChampionsTournamentRound[] _rounds;

	public override void SetData(ChampionsTournamentLeaderboardData leaderBoardData)
	{
		base.SetData(leaderBoardData);
		ChampionsTournamentBattle[][] array = new ChampionsTournamentBattle[3][] { leaderBoardData.r1, leaderBoardData.r2, leaderBoardData.r3 };
		for (int i = 0; i < _rounds.Length; i++)
		{
			// Widget i gets the battles of round i+1 (r1, r2, r3) and the full team list.
			_rounds[i].SetData(array[i], leaderBoardData.teams);
		}
	}
}
