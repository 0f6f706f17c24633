/*
 * Shows one battle as two team slots: team0 with member t0 on the left, and team1 with t1 on the
 * right.
 */
using Tournaments.Network;
using UnityEngine;

public class UIChampionsTournamentBattle : MonoBehaviour
{
	[SerializeField]
	private UIChampionsTournamentTeam _leftTeam;

	[SerializeField]
	private UIChampionsTournamentTeam _rightTeam;

	public void SetData(ChampionsTournamentBattle battleData, ChampionsTournamentTeamData team0, ChampionsTournamentTeamData team1)
	{
		_leftTeam.SetData(team0, battleData.t0);
		_rightTeam.SetData(team1, battleData.t1);
	}

	public void SetEmptyData()
	{
		_leftTeam.SetEmptyData();
		_rightTeam.SetEmptyData();
	}
}
