/*
 * Finishing a tournament asks the server to close it by Id; on success, one reward popup is chosen
 * from the server's round result before the inherited completion runs. Analytics take a separate
 * path. The stage comes from the same result, and the leaderboard for the finished tournament's id
 * is fetched. The player's battle in that round is found by team id and reported as a stage end.
 * When showPopupAtFinish is set, the battle-finished popup follows each report, using the fetched
 * leaderboard.
 */
using System;
using System.Collections.Generic;
using Tournaments.Network;
using UnityEngine;

namespace InGameEvents
{
	/// <summary>
	/// On finish, grants a loss reward by the round lost or a win reward by the rounds won, and
	/// reports the final stage.
	/// </summary>
	public class ChampionsTournamentRewardPart : TournamentPart
	{
		/// <summary>
		/// Matched by level against the lost round minus one; the inherited rewards list serves
		/// wins the same way.
		/// </summary>
		public List<RewardEventData> loseRewards;

		public string winRewardPopupName = "RewardPopup";

		public string loseRewardPopupName = "RewardPopup";

		public string battleFinishedPopupName;

		/// <summary>
		/// Read only in the SendAnalytics callback, after the stage end is tracked.
		/// </summary>
		public bool showPopupAtFinish;

		public override void ProcessComplete(Action<TournamentPart> OnSuccessGetReward, bool withReward = true)
		{
			// Kept for the inherited completion path, since the server reply arrives later through
			// OnSuccessComplete.
			m_OnSuccessGetReward = OnSuccessGetReward;
			GameServer.Instance.TournamentServer.FinishTournament(Id, OnSuccessComplete);
		}

		public override void OnSuccessComplete(Tournaments.Network.UserTournamentResponse data)
		{
			// A loss takes priority over wins; reward levels are zero-based, so lr 2 picks level
			// 1.
			if (data.data.lr != 0)
			{
				// No reward defined for the level means no popup; base completion still runs.
				RewardEventData rewardEventData = loseRewards.Find((RewardEventData x) => x.level == data.data.lr - 1);
				if (rewardEventData != null)
				{
					UIBaseRewardPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(loseRewardPopupName);
					window.GiftsPack = rewardEventData.pack;
					window.OpenPopup(delegate(PopupCallbackParameters x)
					{
					}, true);
				}
			}
			else if (data.data.wr != 0)
			{
				// Win rewards come from the inherited rewards list, e.g. wr 3 picks level 2.
				RewardEventData rewardEventData2 = rewards.Find((RewardEventData x) => x.level == data.data.wr - 1);
				if (rewardEventData2 != null)
				{
					UIChampionsTournamentWinRoundPopup window2 = MonoSingleton<UIMainController>.Instance.GetWindow<UIChampionsTournamentWinRoundPopup>(winRewardPopupName);
					window2.GiftsPack = rewardEventData2.pack;
					// The raw win count is shown, not the zero-based level.
					window2.SetWinRoundText(data.data.wr);
					window2.OpenPopup(delegate(PopupCallbackParameters x)
					{
					}, true);
				}
			}
			base.OnSuccessComplete(data);
		}

		public override void SendAnalytics(Tournaments.Network.UserTournamentResponse data)
		{
			int stage = 0;
			// The stage reported is the round lost, or else the number of rounds won.
			if (data.data.lr > 0)
			{
				stage = data.data.lr;
			}
			else
			{
				stage = data.data.wr;
			}
			Teams.MyTeamItem currentTeam = MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam;
			// Without a current team the id stays 0, so only battle slots whose tid is 0 match.
			int teamId = 0;
			if (currentTeam != null)
			{
				teamId = currentTeam.Id;
			}
			Action<Tournaments.Network.ChampionsTournamentLeaderboardData> callback = delegate(Tournaments.Network.ChampionsTournamentLeaderboardData x)
			{
				ChampionsTournamentBattle[] battles = null;
				// Only stages 1 to 3 map to leaderboard arrays, e.g. lr 0 and wr 3 reads r3; a
				// stage above 3 also leaves battles null.
				if (stage == 1)
				{
					battles = x.r1;
				}
				if (stage == 2)
				{
					battles = x.r2;
				}
				if (stage == 3)
				{
					battles = x.r3;
				}
				// Stage 0 or a missing round leaves battles null, so the fallback below is reported.
				if (battles != null)
				{
					foreach (ChampionsTournamentBattle championsTournamentBattle in battles)
					{
						// The player's side is passed first either way, so TrackStageEnd reports
						// its score and win flag against the other side's id.
						if (championsTournamentBattle.t0.tid == teamId)
						{
							TrackStageEnd(championsTournamentBattle.t0, championsTournamentBattle.t1, stage);
							if (showPopupAtFinish)
							{
								OpenBattleFinishPopup(x);
							}
							// Returning here skips the fallback tracking below.
							return;
						}
						if (championsTournamentBattle.t1.tid == teamId)
						{
							TrackStageEnd(championsTournamentBattle.t1, championsTournamentBattle.t0, stage);
							if (showPopupAtFinish)
							{
								OpenBattleFinishPopup(x);
							}
							return;
						}
					}
				}
				// Fallback: the player's team against an empty opponent, with default score and
				// win values.
				ChampionsTournamentMember team = new ChampionsTournamentMember
				{
					tid = teamId
				};
				ChampionsTournamentMember opponentTeam = new ChampionsTournamentMember();
				TrackStageEnd(team, opponentTeam, stage);
				if (showPopupAtFinish)
				{
					OpenBattleFinishPopup(x);
				}
			};
			// Keyed by the finished tournament's id from the response, not the locally stored Id.
			GetChampionsLeaderBoardByKey(callback, data.data.id);
		}

		public void OpenBattleFinishPopup(Tournaments.Network.ChampionsTournamentLeaderboardData leaderBoardData)
		{
			// Without leaderboard data or its team list no popup is opened.
			if (leaderBoardData != null && leaderBoardData.teams != null)
			{
				UIChampionsBattleFinishedPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIChampionsBattleFinishedPopup>(battleFinishedPopupName);
				if (window != null)
				{
					window.UpdateLeaderBoard(leaderBoardData);
					window.OpenWindowInQueue();
				}
			}
		}

		public virtual void GetChampionsLeaderBoardByKey(Action<Tournaments.Network.ChampionsTournamentLeaderboardData> callback, string key)
		{
			GameServer.Instance.TournamentServer.GetChampionsLeaderBoardsByKey(delegate(ChampionsTournamentLeaderBoardResponse x)
			{
				// The response's data is passed on whatever its status.
				EventHelper.SafeCall(callback, x.data);
			}, key);
		}

		public void TrackStageEnd(ChampionsTournamentMember myTeam, ChampionsTournamentMember opponentTeam, int stage)
		{
			DTOTournamentStageEnd dTOTournamentStageEnd = new DTOTournamentStageEnd();
			dTOTournamentStageEnd.stage = stage;
			dTOTournamentStageEnd.teamId = myTeam.tid;
			// amount is the team's battle score and win its w value; the opponent contributes only
			// its id.
			dTOTournamentStageEnd.amount = myTeam.s;
			dTOTournamentStageEnd.win = myTeam.w;
			dTOTournamentStageEnd.opponentTeamId = opponentTeam.tid;
			DTOTournamentStageEnd dtoData = dTOTournamentStageEnd;
			MonoSingleton<AnalyticsController>.Instance.Call<ITeamTournamentHandler>(delegate(ITeamTournamentHandler x)
			{
				x.TournamentStageEnd(dtoData);
			});
		}
	}
}
