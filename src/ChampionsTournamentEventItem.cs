/*
 * Decides what a champions team-tournament event shows and whether it counts scores, by combining
 * the event's time window with the round, loss and team state held in its ChampionsTournamentPart.
 * ShowPopup picks one window in priority order: the no-team popup, the offline hint, the start
 * popup, the battle-finished popup, the delay hint, then the base popup. IsRuning gates AddScores,
 * which forwards accepted scores to analytics. Save data is created as SChampionsTournamentEvent,
 * the type that the part's Save and Load cast to.
 */
using System.Linq;
using Assets.Scripts.Cutscene;
using Tournaments.Network;
using UnityEngine;

public class ChampionsTournamentEventItem : TeamsTournamentEventItem
{
	/// <summary>
	/// Filled on first read from the part of type _teamCup. If that part is not a
	/// ChampionsTournamentPart, the cast yields null and the lookup repeats on the next read.
	/// </summary>
	private ChampionsTournamentPart _championsTournamentPart;
	public string startPopupName;
	public string noteamPopupName;
	/// <summary>
	/// Seconds after EndDate during which the event still counts as available and not ended, while
	/// TimeOver already blocks scoring.
	/// </summary>
	public int delayDuration;
	public string delayHintPopupName;
	public KeySheetPair delayHintPopupText;

	public ChampionsTournamentPart championsTournamentPart
	{
		get
		{
			if (_championsTournamentPart == null)
			{
				_championsTournamentPart = GetTournamentPartByType(TournamentType._teamCup) as ChampionsTournamentPart;
			}
			return _championsTournamentPart;
		}
		set
		{
			_championsTournamentPart = value;
		}
	}

	public override void UpdateEvent()
	{
		base.UpdateEvent();
	}

	public override void ShowPopup()
	{
		// With no team, the no-team popup wins if the window exists; if it is missing, the checks
		// below still run.
		if (MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam == null && ShowPopup(noteamPopupName))
		{
			return;
		}
		Debug.Log(championsTournamentPart.Status);
		// Null data means no successful leaderboard response has been cached yet.
		if (championsTournamentPart._leaderboardData == null)
		{
			NoInterenConnection();
		}
		else if (championsTournamentPart._leaderboardData.teams == null)
		{
			ShowPopup(startPopupName);
		}
		else if (!InSameTeam())
		{
			ShowPopup(startPopupName);
		}
		else if (championsTournamentPart.LoseRound != 0 || championsTournamentPart.Round > 3)
		{
			championsTournamentPart.OpenBattleFinishPopup();
		}
		else if (TimeOver())
		{
			UIHintPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>(delayHintPopupName);
			if ((bool)window)
			{
				// Shows the remaining delay: with delayDuration 3600 and GetSecondsLeft() at -600
				// the text gets 3000. The value is clamped at 0.
				window.OpenPopup(delegate
				{
				}, string.Format(Language.Get(delayHintPopupText.key, delayHintPopupText.sheet), Mathf.Max(delayDuration + GetSecondsLeft(), 0)), 2f);
			}
		}
		else
		{
			base.ShowPopup();
		}
	}

	public void NoInterenConnection()
	{
		UIHintPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
		window.OpenPopup(delegate
		{
		}, Language.Get("Teams.NoInternet", "Journal"), 2f);
	}

	public bool ShowPopup(string nameId)
	{
		UIBaseWindow window = MonoSingleton<UIMainController>.Instance.GetWindow(nameId);
		if (window is UISpecialEventPopup)
		{
			(window as UISpecialEventPopup).Init(this);
		}
		if (window != null)
		{
			window.OpenWindowInQueue();
			return true;
		}
		return false;
	}

	public override void AddScores(int scores, string source)
	{
		// Scores outside a running round are dropped, and they are not reported to analytics
		// either.
		if (IsRuning())
		{
			base.AddScores(scores, source);
			TrackAddScore(scores, source);
		}
	}

	public override bool IsRuning()
	{
		// TeamExist must be exactly 1 for scores to count. IsRuningAndActive below accepts any
		// nonzero value, or any value up to round 1.
		if (championsTournamentPart.LoseRound > 0 || championsTournamentPart.Round > 3)
		{
			return false;
		}
		return !TimeOver() && base.IsRuning() && InSameTeam() && championsTournamentPart.Status != TournamentEventItem.TournamentStatus.none && championsTournamentPart.TeamExist == 1;
	}

	public override bool IsRuningAndActive()
	{
		return IsRuning() && championsTournamentPart.Status != TournamentEventItem.TournamentStatus.none && (championsTournamentPart.Round <= 1 || championsTournamentPart.TeamExist != 0);
	}

	public override bool IsAvailable()
	{
		if (MonoSingleton<GameController>.Instance.TeamsController.IsDisable)
		{
			return false;
		}
		if (Conditions.Count > 0)
		{
			Conditions.ForEach(delegate(ConditionNode x)
			{
				x.Update();
			});
			return base.IsAvailable() && Conditions.All((ConditionNode x) => x.GetState());
		}
		int currentTime = GetCurrentTime();
		// Without conditions, availability runs from StartDate until delayDuration seconds past
		// EndDate, the same tail that IsEventEnd uses.
		return currentTime >= StartDate && currentTime < EndDate + delayDuration;
	}

	public bool TimeOver()
	{
		int currentTime = GetCurrentTime();
		// True both before StartDate and from EndDate on, because the window is half-open.
		return !(currentTime >= StartDate && currentTime < EndDate);
	}

	public override bool IsEventEnd()
	{
		return GetSecondsLeft() + delayDuration < 0;
	}

	public bool InSameTeam()
	{
		// TeamId -1 is set by StartEvent when the player had no team. TeamId 0 accepts whatever
		// team the player is in now, and any other value must match the current team's Id.
		if (championsTournamentPart.TeamId == -1)
		{
			return false;
		}
		if (MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam == null)
		{
			return false;
		}
		if (championsTournamentPart.TeamId != 0 && MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam.Id != championsTournamentPart.TeamId)
		{
			return false;
		}
		return true;
	}

	public void TrackAddScore(int scores, string source)
	{
		// Players without a team are reported with teamId 0; stage carries the current round.
		int teamId = 0;
		if (MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam != null)
		{
			teamId = MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam.Id;
		}
		DTOTournamentProgress dTOTournamentProgress = new DTOTournamentProgress();
		dTOTournamentProgress.stage = championsTournamentPart.Round;
		dTOTournamentProgress.teamId = teamId;
		dTOTournamentProgress.amount = scores;
		dTOTournamentProgress.source = source;
		DTOTournamentProgress dtoData = dTOTournamentProgress;
		MonoSingleton<AnalyticsController>.Instance.Call<ITeamTournamentHandler>(delegate(ITeamTournamentHandler x)
		{
			x.TournamentProgress(dtoData);
		});
	}

	protected override EventData.SEvent CreateNewSaveData()
	{
		// Must stay SChampionsTournamentEvent: the part's Save and Load cast sEvent to this type
		// to store and read tid.
		return new InGameEvents.SChampionsTournamentEvent();
	}
}
