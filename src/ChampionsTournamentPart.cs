/*
 * Holds one champions tournament part's state: round, win and loss counts, team id and the cached
 * leaderboard, filled from server data and persisted through SChampionsTournamentEvent. OnInit
 * requests the player leaderboard, and the response both caches the data and sets the owning
 * event's Offline flag. InitializeByData merges a server snapshot with local scores and reports
 * locally earned scores the server has not yet seen. Save and Load keep only the STournamentPart
 * fields plus the team id, so WinRound, LoseRound and TeamExist come only from InitializeByData.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Tournaments.Network;
using UnityEngine;

[Serializable]
[NodeGroup("Tournament")]
public class ChampionsTournamentPart : TeamTournamentPart
{
	/// <summary>
	/// These fields are skipped by serialization. Round and TeamId are persisted through Save and
	/// Load instead, and the rest come from InitializeByData or the leaderboard response.
	/// </summary>
	[NonSerialized]
	public List<int> rewardsData;

	[NonSerialized]
	public int Round;

	[NonSerialized]
	public int LoseRound;

	[NonSerialized]
	public int WinRound;

	[NonSerialized]
	public ChampionsTournamentLeaderboardData _leaderboardData;

	/// <summary>
	/// Team at event start, or -1 when there was none; InSameTeam on the event item reads it.
	/// </summary>
	[NonSerialized]
	public int TeamId;

	[NonSerialized]
	public int TeamExist;

	public string battleFinishedPopupName;

	public override void OnInit()
	{
		base.OnInit();
		GetChampionsLeaderBoard(null, TeamLeaderboardTypes.players);
	}

	public override void StartEvent()
	{
		base.StartEvent();
		if (MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam != null)
		{
			TeamId = MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam.Id;
		}
		else
		{
			TeamId = -1;
		}
	}

	public virtual void GetChampionsLeaderBoard(Action<ChampionsTournamentLeaderboardData> callback, TeamLeaderboardTypes teamTableType = TeamLeaderboardTypes.general)
	{
		GameServer.Instance.TournamentServer.GetChampionsLeaderBoards(delegate(ChampionsTournamentLeaderBoardResponse x)
		{
			OnGetChampionsLeaderBoard(x, callback);
		}, type, teamTableType, null);
	}

	protected virtual void OnGetChampionsLeaderBoard(ChampionsTournamentLeaderBoardResponse response, Action<ChampionsTournamentLeaderboardData> callback)
	{
		// Only a successful response replaces _leaderboardData. On failure the previous cache
		// stays and the callback gets null.
		if (response.Status == GameServerResponseStatus.Ok)
		{
			(EventItem as TournamentEventItem).Offline = false;
			_leaderboardData = response.data;
			EventHelper.SafeCall(callback, response.data);
		}
		else
		{
			(EventItem as TournamentEventItem).Offline = true;
			EventHelper.SafeCall(callback, null);
		}
	}

	public override void InitializeByData(UserTournamentData data, TournamentEventItem.TournamentStatus status, out int unsyncScores)
	{
		unsyncScores = 0;
		// An empty status string leaves every field untouched and reports no unsynced scores.
		if (string.IsNullOrEmpty(data.st))
		{
			return;
		}
		// Same tournament and round with a higher local score: local values are kept and the
		// excess is reported, e.g. local 120 against server 100 gives unsyncScores 20.
		if (Id == data.id && Round == data.rd && IndividualScore > data.su)
		{
			unsyncScores = IndividualScore - data.su;
		}
		else
		{
			// LastScores records the jump only when no previous total was known.
			if (PrevScores == 0 && data.s > 0)
			{
				LastScores = data.s - Scores;
			}
			Id = data.id;
			Status = status;
			LastPosition = Position;
			Position = data.n;
			Scores = data.s;
			PrevScores = data.s;
			PrevIndividualScore = data.su;
			IndividualScore = data.su;
			// LastPosition is zeroed whenever the status is not none.
			if (status != TournamentEventItem.TournamentStatus.none)
			{
				LastPosition = 0;
			}
		}
		// Round counters and the team flag are taken from the server in both branches.
		EndTime = data.et;
		Round = data.rd;
		WinRound = data.wr;
		LoseRound = data.lr;
		TeamExist = data.te;
	}

	private bool IsTeamLoseInRound(ChampionsTournamentBattle[] roundData, int teamId)
	{
		for (int i = 0; i < roundData.Length; i++)
		{
			// A battle counts as lost only when it has a winner (wtid not 0) that is a different
			// team.
			if ((roundData[i].t0.tid == teamId || roundData[i].t1.tid == teamId) && roundData[i].wtid != 0 && roundData[i].wtid != teamId)
			{
				return true;
			}
		}
		return false;
	}

	public override void Save(EventData.SEvent sEvent)
	{
		// Nothing is written until the part has an id.
		if (!string.IsNullOrEmpty(Id))
		{
			InGameEvents.SChampionsTournamentEvent sChampionsTournamentEvent = sEvent as InGameEvents.SChampionsTournamentEvent;
			EventData.STournamentEvent.STournamentPart item = default(EventData.STournamentEvent.STournamentPart);
			item.id = Id;
			item.t = type;
			item.pos = Position;
			item.st = Status;
			item.et = EndTime;
			item.s = Scores;
			item.prevScores = PrevScores;
			item.ins = IndividualScore;
			item.rd = Round;
			item.pins = PrevIndividualScore;
			sChampionsTournamentEvent.ps.Add(item);
			sChampionsTournamentEvent.tid = TeamId;
		}
	}

	public override void Load(EventData.SEvent sEvent)
	{
		InGameEvents.SChampionsTournamentEvent sChampionsTournamentEvent = sEvent as InGameEvents.SChampionsTournamentEvent;
		// If no entry matches this type, Find returns the default struct and the fields below are
		// reset to defaults.
		EventData.STournamentEvent.STournamentPart sTournamentPart = sChampionsTournamentEvent.ps.Find((EventData.STournamentEvent.STournamentPart x) => x.t == type);
		Id = sTournamentPart.id;
		Position = sTournamentPart.pos;
		LastPosition = Position;
		Status = sTournamentPart.st;
		EndTime = sTournamentPart.et;
		Scores = sTournamentPart.s;
		PrevScores = sTournamentPart.prevScores;
		LastScores = Scores;
		IndividualScore = sTournamentPart.ins;
		PrevIndividualScore = sTournamentPart.pins;
		TeamId = sChampionsTournamentEvent.tid;
		Round = sTournamentPart.rd;
	}

	public void OpenBattleFinishPopup()
	{
		// Without a cached leaderboard, no popup opens.
		if (_leaderboardData != null)
		{
			UIChampionsBattleFinishedPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIChampionsBattleFinishedPopup>(battleFinishedPopupName);
			if (window != null)
			{
				window.Init(EventItem);
				window.UpdateLeaderBoard(_leaderboardData);
				window.OpenWindowInQueue();
			}
		}
	}
}
