/*
 * Shows the player's current champions battle: the two teams side by side, a bar splitting the
 * score between them, highlight backgrounds on the leading side and the round title. SetData looks
 * through rounds three to one for the latest battle that contains the player's team, then feeds
 * the progress bar and the highlights. The bar animates from its last share, which persists
 * between calls and resets to an even split when the round changes. Two context-menu actions run
 * the same path with a fixed 10-to-5 battle.
 */
using System.Collections;
using System.Linq;
using Teams;
using Tournaments.Network;
using UnityEngine;

public class UIChampionsBattleLeaderbord : UIChampionsTournamentLeaderboard
{
	[SerializeField]
	private UIChampionsTournamentTeam _leftTeam;

	[SerializeField]
	private GameObject[] leftLeaderBack;

	[SerializeField]
	private UIChampionsTournamentTeam _rightTeam;

	[SerializeField]
	private GameObject[] rightLeaderBack;

	[SerializeField]
	private UIProgress _progressBar;

	[SerializeField]
	private GameObject[] _progressBarEffects;

	[SerializeField]
	private TMPro.TMP_Text _roundText;

	[SerializeField]
	private KeySheetPair[] _roundsTextLocalization;

	/// <summary>
	/// Bar resolution: shares between 0 and 1 are sent as integers out of 1000.
	/// </summary>
	private const int PROGRESS_MULTIPLIER = 1000;

	[SerializeField]
	private float _barAnimationTime = 1f;

	/// <summary>
	/// Share the bar animates from; 0.5 is an even split.
	/// </summary>
	private float _previousProgress = 0.5f;

	private int _previousRound = -1;

	public override void SetData(ChampionsTournamentLeaderboardData leaderBoardData)
	{
		base.SetData(leaderBoardData);
		// Without a team, the search uses id 0.
		int teamId = 0;
		TeamsController teamsController = MonoSingleton<GameController>.Instance.TeamsController;
		if (teamsController.CurrentTeam != null)
		{
			teamId = teamsController.CurrentTeam.Id;
		}
		ChampionsTournamentBattle[][] array = new ChampionsTournamentBattle[3][] { leaderBoardData.r1, leaderBoardData.r2, leaderBoardData.r3 };
		// Walking backwards picks the latest round the team appears in. The round is the
		// zero-based index, so _roundsTextLocalization needs an entry per round. If no battle
		// matches, only the base data is shown.
		for (int num = array.Length - 1; num >= 0; num--)
		{
			ChampionsTournamentBattle myTeamBattle = GetMyTeamBattle(array[num], teamId);
			if (myTeamBattle != null)
			{
				int round = num;
				// The player's side is t0 when its tid matches, otherwise t1; the opponent is the
				// other side.
				ChampionsTournamentMember myMember = ((myTeamBattle.t0.tid != teamId) ? myTeamBattle.t1 : myTeamBattle.t0);
				ChampionsTournamentMember opponentMember = ((myTeamBattle.t0.tid != teamId) ? myTeamBattle.t0 : myTeamBattle.t1);
				// FirstOrDefault yields null when a team is missing from the teams list.
				ChampionsTournamentTeamData myTeam = leaderBoardData.teams.FirstOrDefault((ChampionsTournamentTeamData x) => x.tid == myMember.tid);
				ChampionsTournamentTeamData opponentTeam = leaderBoardData.teams.FirstOrDefault((ChampionsTournamentTeamData x) => x.tid == opponentMember.tid);
				_leftTeam.SetData(myTeam, myMember);
				_rightTeam.SetData(opponentTeam, opponentMember);
				SetProgressBar(myMember.s, opponentMember.s, round);
				UpdateLeaderBack(myTeamBattle);
				_roundText.text = Language.Get(_roundsTextLocalization[round].key, _roundsTextLocalization[round].sheet);
				break;
			}
		}
	}

	private ChampionsTournamentBattle GetMyTeamBattle(ChampionsTournamentBattle[] round, int teamId)
	{
		if (round != null)
		{
			for (int i = 0; i < round.Length; i++)
			{
				if (round[i].t0.tid == teamId || round[i].t1.tid == teamId)
				{
					return round[i];
				}
			}
		}
		return null;
	}

	private void SetProgressBar(int firstTeamScore, int secondTeamScore, int roundNumber)
	{
		// A new round restarts the animation from an even split.
		if (roundNumber != _previousRound)
		{
			_previousProgress = 0.5f;
			_previousRound = roundNumber;
		}
		int totalScore = firstTeamScore + secondTeamScore;
		// E.g. 30 against 10 gives 0.75, which is sent as 750 of 1000 and animated from the
		// previous share. A 0-0 battle shows 500.
		float firstTeamShare = ((totalScore != 0) ? ((float)firstTeamScore / totalScore) : 0.5f);
		_progressBar.SetData(PROGRESS_MULTIPLIER, Mathf.RoundToInt(firstTeamShare * PROGRESS_MULTIPLIER), Mathf.RoundToInt(_previousProgress * PROGRESS_MULTIPLIER), true, false);
		_previousProgress = firstTeamShare;
	}

	private void UpdateLeaderBack(ChampionsTournamentBattle myBattle)
	{
		// Highlights are skipped when either background array is unassigned.
		if (leftLeaderBack == null || rightLeaderBack == null)
		{
			return;
		}
		int teamId = 0;
		TeamsController teamsController = MonoSingleton<GameController>.Instance.TeamsController;
		if (teamsController.CurrentTeam != null)
		{
			teamId = teamsController.CurrentTeam.Id;
		}
		ChampionsTournamentMember myMember = ((myBattle.t0.tid != teamId) ? myBattle.t1 : myBattle.t0);
		ChampionsTournamentMember opponentMember = ((myBattle.t0.tid != teamId) ? myBattle.t0 : myBattle.t1);
		// Highlights change only while the battle is undecided (wtid 0); a decided battle keeps
		// whatever was shown before.
		if (myBattle.wtid == 0)
		{
			if (myMember.s > opponentMember.s)
			{
				for (int i = 0; i < leftLeaderBack.Length; i++)
				{
					leftLeaderBack[i].SetActive(true);
				}
				for (int j = 0; j < rightLeaderBack.Length; j++)
				{
					rightLeaderBack[j].SetActive(false);
				}
				// Effect 0 belongs to the left (player) side, 1 to the right.
				StartCoroutine(EnableBarEffect(0));
			}
			else if (opponentMember.s > myMember.s)
			{
				for (int k = 0; k < rightLeaderBack.Length; k++)
				{
					rightLeaderBack[k].SetActive(true);
				}
				for (int l = 0; l < leftLeaderBack.Length; l++)
				{
					leftLeaderBack[l].SetActive(false);
				}
				StartCoroutine(EnableBarEffect(1));
			}
			else
			{
				// A tie clears both highlights and plays no effect.
				for (int m = 0; m < leftLeaderBack.Length; m++)
				{
					leftLeaderBack[m].SetActive(false);
				}
				for (int n = 0; n < rightLeaderBack.Length; n++)
				{
					rightLeaderBack[n].SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Shows one bar effect for _barAnimationTime seconds, then hides it.
	/// </summary>
	private IEnumerator EnableBarEffect(int number)
	{
		_progressBarEffects[number].SetActive(true);
		yield return new WaitForSeconds(_barAnimationTime);
		_progressBarEffects[number].SetActive(false);
	}

	/// <summary>
	/// Context-menu action: the player's team scores 10 against team 2's 5 in round 1, so the left
	/// highlight and effect show. If the player has no team, t0 keeps tid 0, which still matches
	/// the id that UpdateLeaderBack looks for.
	/// </summary>
	[ContextMenu("LeftTeamWin")]
	public void LeftTeamWin()
	{
		ChampionsTournamentBattle championsTournamentBattle = new ChampionsTournamentBattle();
		championsTournamentBattle.t0 = new ChampionsTournamentMember();
		championsTournamentBattle.t1 = new ChampionsTournamentMember();
		championsTournamentBattle.t0.s = 10;
		championsTournamentBattle.t0.tid = 0;
		TeamsController teamsController = MonoSingleton<GameController>.Instance.TeamsController;
		if (teamsController.CurrentTeam != null)
		{
			championsTournamentBattle.t0.tid = teamsController.CurrentTeam.Id;
		}
		championsTournamentBattle.t0.w = 0;
		championsTournamentBattle.t1.s = 5;
		championsTournamentBattle.t1.tid = 2;
		championsTournamentBattle.t1.w = 0;
		championsTournamentBattle.wtid = 0;
		ChampionsTournamentMember firstMember = championsTournamentBattle.t0;
		ChampionsTournamentMember secondMember = championsTournamentBattle.t1;
		SetProgressBar(firstMember.s, secondMember.s, 1);
		UpdateLeaderBack(championsTournamentBattle);
	}

	/// <summary>
	/// Same action with the scores swapped, which lights the right side.
	/// </summary>
	[ContextMenu("RightTeamWin")]
	public void RightTeamWin()
	{
		ChampionsTournamentBattle championsTournamentBattle = new ChampionsTournamentBattle();
		championsTournamentBattle.t0 = new ChampionsTournamentMember();
		championsTournamentBattle.t1 = new ChampionsTournamentMember();
		championsTournamentBattle.t0.s = 5;
		championsTournamentBattle.t0.tid = 0;
		TeamsController teamsController = MonoSingleton<GameController>.Instance.TeamsController;
		if (teamsController.CurrentTeam != null)
		{
			championsTournamentBattle.t0.tid = teamsController.CurrentTeam.Id;
		}
		championsTournamentBattle.t0.w = 0;
		championsTournamentBattle.t1.s = 10;
		championsTournamentBattle.t1.tid = 2;
		championsTournamentBattle.t1.w = 0;
		championsTournamentBattle.wtid = 0;
		ChampionsTournamentMember firstMember = championsTournamentBattle.t0;
		ChampionsTournamentMember secondMember = championsTournamentBattle.t1;
		SetProgressBar(firstMember.s, secondMember.s, 1);
		UpdateLeaderBack(championsTournamentBattle);
	}
}
