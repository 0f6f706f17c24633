/*
 * Battle-finished popup that shows the champions leaderboard and can hand it on to the results
 * popup.
 */
using UnityEngine;

public class UIChampionsBattleFinishedPopup : UISpecialEventPopup
{
	[Header("UIChampionsBattleFinishedPopup")]
	[SerializeField]
	private UIChampionsTournamentLeaderboard _leaderboard;

	[SerializeField]
	private string _resultPopupName;

	private Tournaments.Network.ChampionsTournamentLeaderboardData _leaderBoardData;

	public void UpdateLeaderBoard(Tournaments.Network.ChampionsTournamentLeaderboardData leaderBoardData)
	{
		_leaderBoardData = leaderBoardData;
		_leaderboard.SetData(leaderBoardData);
	}

	public void OpenResultsPopup()
	{
		// Does nothing until UpdateLeaderBoard has stored data. It then closes itself and opens
		// the results window directly rather than through the queue.
		if (_leaderBoardData != null)
		{
			CloseWindow();
			UIChampionsTournamentResultPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIChampionsTournamentResultPopup>(_resultPopupName);
			window.Init(m_Item);
			window.UpdateLeaderBoard(_leaderBoardData);
			window.OpenWindow();
		}
	}
}
