/*
 * Keeps a special event in step with the tournaments held on the server. UpdateTournaments asks
 * the tournament server for the player's tournaments. Each returned entry is matched by type and
 * status to a TournamentPart. An active entry refreshes the configured part, while an ended one is
 * cloned into a queue that ProcessParts works through one part at a time. Local score gains are
 * uploaded per part, and after every refresh any local score the server has not yet counted is
 * uploaded again. TournamentPart holds one tournament's runtime state, stores it in the event save
 * data, and plays the finish cutscene that reports the finish to the server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using InGameEvents;
using Products;
using Tournaments.Network;

[CreateAssetMenu(menuName = "SpecialEvent/TournamentItem")]
public class TournamentEventItem : SpecialEventItem {

    /// <summary>
    /// Server status strings are turned into these members with Enum.Parse, so the member names
    /// must match the strings exactly, including case.
    /// </summary>
    public enum TournamentStatus {
        active,
        end,
        taken,
        next,
        none
    }

    /// <summary>
    /// Server type strings are checked against these names, and part.type.ToString() is sent back
    /// in score uploads and matched in leaderboards, so renaming a member breaks both directions.
    /// </summary>
    public enum TournamentType {
        day, week, month,
        _day3,
        _day3a, _day3b, _day3c,
        _team,
        _teamChest,
        _sAnimal,
        _teamCup
    }

    /// <summary>
    /// Set when a tournament request is sent and cleared in OnGotTournaments. While it is set,
    /// UpdateTournaments sends nothing more.
    /// </summary>
    [System.NonSerialized]
	protected bool m_Busy = false;
    public string scoreId;
    public string notJoinedPopupName;
    public bool showPopupWhenUpPosition = false;
    /// <summary>
    /// While a score upload is in flight, UploadScores drops any further requests.
    /// </summary>
    protected bool m_BusyScore = false;

    /// <summary>
    /// Becomes true after a successful score upload, or straight away when isJoinByScore is false.
    /// It is saved as j.
    /// </summary>
    private bool m_Joined = false;
    public bool Joined {
        get {
            return m_Joined;
        }
        protected set {
            m_Joined = value;
        }
    }

    /// <summary>
    /// Set by OnUploadScore: true after a failed upload, false after one the server accepts.
    /// </summary>
    public bool Offline {
        get;
        set;
    }

    [System.NonSerialized]
    protected List<TournamentPart.TournamentProcessData> m_ProcessedPartsSaveData = new List<TournamentPart.TournamentProcessData>();
    [System.NonSerialized]
    protected List<TournamentPart> m_ProcessedParts = new List<TournamentPart>();
    [System.NonSerialized]
    protected List<TournamentScoreData> m_ScoreData = new List<TournamentScoreData>();
    
    /// <summary>
    /// When false, the player counts as joined without scoring. The flag is also passed to the
    /// server with every tournament request.
    /// </summary>
    public bool isJoinByScore = true;

	public override void Init() {
		base.Init();
		UpdateTournaments();
	}

	public override void UpdateEvent () {
		base.UpdateEvent();
		UpdateTournaments();
        // The popup shows as soon as any tournament part reports a better rank than before.
        if(showPopupWhenUpPosition && IsIncreasedPosition()) {
            ShowPopup();
        }
	}

    public virtual bool IsRuning() {
        return true;
    }

    public virtual bool IsRuningAndActive() {
        return IsRuning();
    }

    public override void NotificationTimerEnd() {
        base.NotificationTimerEnd();
        UpdateTournaments();
    }

    protected bool IsIncreasedPosition() {
        // A position that went up means a smaller rank number. See
        // TournamentPart.IsIncreasedPosition.
        foreach(var part in parts) {
            var tournament = part as TournamentPart;
            if(tournament == null) continue;
            if(tournament.IsIncreasedPosition())
                return true;
        }
        return false;
    }

    public virtual void UpdateTournaments() {
        if (IsEventEnd())
            return;

        if (!isJoinByScore) {
            Joined = true;
        }

        if(!m_Busy) {
			m_Busy = true;
			GameServer.Instance.TournamentServer.UpdateTournaments(OnGotTournaments, isJoinByScore);
		}
	}

	public void OnGotTournaments(UserTournamentData[] tournaments) {
		m_Busy = false;
		// An empty or null reply only clears the busy flag, so parts and scores keep their
		// previous state.
		if(tournaments != null && tournaments.Length > 0) {
			UpdateTournamentsByData (tournaments);
            ProcessParts();
			OnUpdateEventCall();
		}
	}

    protected void UpdateTournamentsByData(UserTournamentData[] tournaments) {
        m_ScoreData.Clear();
        // Each entry may report a local score the server is behind on. Those differences replace
        // m_ScoreData and are uploaded in one call, so local 120 against server 100 uploads 20.
        for (int i = 0; i < tournaments.Length; i++) {
            int unsyncScores;

            var tournament = tournaments[i];
            AddOrUpdateProcessPart(tournament, out unsyncScores );

            if (unsyncScores > 0) {
                m_ScoreData.Add(new TournamentScoreData() { type = tournament.type, value = unsyncScores});
            }
        }

        if(m_ScoreData.Count > 0) {
            UploadScores();
        }
    }

    public void AddOrUpdateProcessPart(UserTournamentData tournamentData, out int unsyncScores) {
        unsyncScores = 0;
        // An unknown type string leaves unsyncScores at 0 and touches no part.
        if (!Enum.IsDefined(typeof(TournamentType), tournamentData.type)) {
            return;
        }

        TournamentType tournamentType = (TournamentType) Enum.Parse(typeof(TournamentType), tournamentData.type);
        // An empty status becomes none, which matches no case below, so no part is updated.
        TournamentStatus status = string.IsNullOrEmpty(tournamentData.st) ? TournamentStatus.none : (TournamentStatus) Enum.Parse(typeof(TournamentStatus), tournamentData.st);

        TournamentPart part = null;
        switch(status) {
            case TournamentStatus.active:
                part = GetTournamentPartByType(tournamentType);

                break;
            case TournamentStatus.end:
                // Ended tournaments are looked up by id first, so repeated refreshes reuse the
                // queued clone instead of queueing duplicates.
                part = m_ProcessedParts.Find(x => x.Id == tournamentData.id);
                if (part == null) {
                    part = GetTournamentCopyPartByType(tournamentType);
                    if(part != null) {
                        m_ProcessedParts.Add(part);
                    }
                }

                break;
            case TournamentStatus.taken:
                // Taken tournaments have already been finished, so they are ignored.
                break;
        }

        if (part != null) {
            part.InitializeByData(tournamentData, status, out unsyncScores);
        }
    }

    /// <summary>
    /// Only the head of the queue is handled. If its id is already recorded as in progress, nothing
    /// happens. Otherwise its id is recorded and ProcessComplete runs with NextProcessPart as the
    /// callback, which removes the part and moves to the next one. This keeps completions strictly
    /// one after another.
    /// </summary>
    public virtual void ProcessParts() {
        if(m_ProcessedParts.Count == 0) return;

        var part = m_ProcessedParts[0];
        if (HasPartInProcess(part.Id)) {
            
        }
        else {
            m_ProcessedPartsSaveData.Add(new TournamentPart.TournamentProcessData(part.Id));
            part.ProcessComplete(NextProcessPart);
        }        
    }

    protected bool HasPartInProcess(string id) {
        var processedSaveDataIndex = m_ProcessedPartsSaveData.FindIndex(x => x.id == id);
        return !(processedSaveDataIndex == -1);
    }

    protected void RemoveSavePart(string id) {
        // TournamentProcessData is a struct with only an id, so List.Remove compares by value and
        // removes the entry with the same id.
        m_ProcessedPartsSaveData.Remove(new TournamentPart.TournamentProcessData(id));
    }

    protected void NextProcessPart(TournamentPart previousPart) {
        // The part is removed from the queue before ProcessParts runs again, so the next head is a
        // different part.
        Destroy(previousPart);
        RemoveSavePart(previousPart.Id);
        m_ProcessedParts.Remove(previousPart);
        ProcessParts();
    }

    public override UIPopupWindow GetSpecialEventPopup() {
        if (string.IsNullOrEmpty(notJoinedPopupName))
            return base.GetSpecialEventPopup();

        // The not-joined popup is used only when a name is configured, the player has not joined,
        // and that window exists. Every other case falls back to the base popup.
        if (Joined) {
            return base.GetSpecialEventPopup();    
        }

        var window = UIMainController.Instance.GetWindow<UIPopupWindow>(notJoinedPopupName);
        if (window != null) {
            var tournamentWindow = window as UIEventWindow;
            if (tournamentWindow != null)
                tournamentWindow.Init(this);
            return window;
        }

        return base.GetSpecialEventPopup();
        
    }

    #region SCORES
    public virtual void AddScores(int scores) {
        // m_ScoreData is rebuilt with one entry per tournament part, carrying the increment rather
        // than the total. With Scores 40 and a gain of 10, LastScores becomes 40, Scores 50, and
        // 10 is uploaded.
        m_ScoreData.Clear();
        for (int i = 0; i < parts.Count; i++) {
            var part = parts[i] as TournamentPart;
            if(part != null) {
                part.LastScores = part.Scores;
                part.Scores += scores;
                part.IndividualScore += scores;
                var scoreData = new TournamentScoreData();
                scoreData.type = part.type.ToString();
                scoreData.value = scores;
                m_ScoreData.Add(scoreData);

            }
        }

        if(m_ScoreData.Count > 0) {
            UploadScores();
        }
    }

    public virtual void AddScores(int scores, string source) {
        // The source is not used here.
        AddScores(scores);
    }

    protected void UploadScores() {
        if (m_BusyScore)
            return;
        m_BusyScore = true;
        GameServer.Instance.TournamentServer.AddTournamentScore(m_ScoreData, OnUploadScore);
    }

    protected void OnUploadScore(TournamentsResponse responce) {
        m_BusyScore = false;
        // Offline is set first and cleared only when the server answers Ok. A successful upload is
        // also what marks the player as joined.
        Offline = true;

        if(responce.Status != GameServerResponseStatus.Ok) {
            return;
        }
        Offline = false;
        Joined = true;
        UpdateNotification();
    }

    protected void UpdateNotification() {
        // Only the score on the GameUI notification for this event is refreshed, and only if that
        // notification is a tournament notification.
        var window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        UIEventNotification notification = null;
        if (window != null 
                && window.eventNotificationController.TryGetNotification(this, out notification)) {
            var tournamentNotifications = notification as UITournamentNotification;
            if(tournamentNotifications != null) {
                tournamentNotifications.UpdateScore();
            }
        }
    }
    #endregion

    protected override EventData.SEvent CreateNewSaveData() {
        return new EventData.STournamentEvent();
    }

    #region STUFF

    public TournamentPart GetTournamentPartByType(TournamentType type) {
        foreach(var part in parts) {
            var tournamentPart = part as TournamentPart;
            if(tournamentPart != null && tournamentPart.type == type) {
                return tournamentPart;
            }
        }
        return null;
    }

    public TournamentPart GetFirstTournament() {
        foreach(var part in parts) {
            var tournamentPart = part as TournamentPart;
            if(tournamentPart != null)
                return tournamentPart;
        }
        return null;
    }

    // return clone
    public TournamentPart GetTournamentCopyPartByType(TournamentType type) {
        foreach(var part in parts) {
            var tournamentPart = part as TournamentPart;
            if(tournamentPart != null && tournamentPart.type == type) {
                // A copy is returned so that an ended tournament can be processed on its own while
                // the configured part goes on holding the active one.
                return tournamentPart.Clone() as TournamentPart;
            }
        }
        return null;
    }
    #endregion

    #region SAVELOAD
    public override void Save(EventData.SEvent sEventData) {
		var sEvent = sEventData as EventData.STournamentEvent;
        // The part list is emptied before base.Save because TournamentPart.Save only appends to
        // it, so repeated saves would otherwise pile up entries.
        sEvent.ps.Clear();
        sEvent.j = Joined ? 1 : 0;

		base.Save(sEventData);
	}

	public override void Load(EventData.SEvent sEventData) {
		var sEvent = sEventData as EventData.STournamentEvent;
		// Only a stored value of 1 counts as joined.
		Joined = sEvent.j == 1;

		base.Load(sEventData);
	}
    #endregion
}

[System.Serializable]
[NodeGroup("Tournament")]
public class TournamentPart : EventPart {

    /// <summary>
    /// The runtime fields below are filled from server data or the event save data. Asset
    /// serialization skips them.
    /// </summary>
    [System.NonSerialized]
    public string Id;
    [System.NonSerialized]
    public TournamentEventItem.TournamentStatus Status = TournamentEventItem.TournamentStatus.none;

    [System.NonSerialized]
    public int EndTime;
    [System.NonSerialized]
    public int LastPosition;
    /// <summary>
    /// Starts at 100 until server data or a load sets the real rank.
    /// </summary>
    [System.NonSerialized]
    public int Position = 100;
    [System.NonSerialized]
    public int LastScores;
    [System.NonSerialized]
    public int Scores;
    [System.NonSerialized]
    public int PrevScores;

    [System.NonSerialized]
    public int IndividualScore;
    [System.NonSerialized]
    public int PrevIndividualScore;
    [System.NonSerialized]
    public int CommunalScore;
    
    public TournamentEventItem.TournamentType type;
	public QuestObject cutScene;
	public List<RewardEventData> rewards;

    /// <summary>
    /// Marks a queued tournament id as being processed. It is compared by value, which
    /// RemoveSavePart relies on.
    /// </summary>
    [Serializable]
    public struct TournamentProcessData {
        public string id;
        public TournamentProcessData(string id) {
            this.id = id;
        }
    }

    protected Action<TournamentPart> m_OnSuccessGetReward;
    public TournamentPart() {
    }

    public override void OnInit () {

    }

    public int GetSecondsLeft() {
        // EndTime and DateTimeUtils.GetCurrentTime share units. The result turns negative once the
        // end time has passed.
        return EndTime - DateTimeUtils.GetCurrentTime();
    }

    public virtual void InitializeByData(UserTournamentData data, TournamentEventItem.TournamentStatus status, out int unsyncScores) {
        unsyncScores = 0;
        // An entry with no status changes nothing.
        if(string.IsNullOrEmpty(data.st)) return;

        // If the server is behind the local score for the same tournament, only the difference is
        // reported and the local state is kept. Local 120 against server 100 reports 20 and leaves
        // Scores at 120.
        if(Id == data.id && Scores > data.s) {
            unsyncScores = Scores - data.s;
        }
        else {
            Id = data.id;
            Status = status;
            EndTime = data.et;
            // The previous rank is kept for the rise check. Going from 12 to 8 gives 8 - 12 < 0, a
            // rise. For any status other than active, LastPosition is 0, so no rise is reported.
            LastPosition = Position;
            Position = data.n;
            Scores = data.s;
            PrevScores = data.s;
            if (status != TournamentEventItem.TournamentStatus.active) {
                LastPosition = 0;
            }
        }
    }

    public void ClearLastPositionByLeaderboard(int pos) {
        Position = pos;
        // Both values become equal, so IsIncreasedPosition reports no rise until the position
        // changes again.
        LastPosition = Position;
    }

    #region SAVELOAD
    public override void Save(EventData.SEvent sEvent) {
        base.Save(sEvent);
        
        // A part that has never received server data writes no entry.
        if(string.IsNullOrEmpty(Id)) {
            return;
        }

        var tournamentSEvent = sEvent as EventData.STournamentEvent;
        var sPartData = new EventData.STournamentEvent.STournamentPart() {
                        id = Id,
                        t = type,
                        pos = Position,
                        st = Status,
                        et = EndTime,
                        s = Scores,
                        prevScores = PrevScores,
                        ins = IndividualScore,
                        pins = PrevIndividualScore
        };
        tournamentSEvent.ps.Add(sPartData);
    }

    public bool IsIncreasedPosition() {
        return Position - LastPosition < 0;
    }

    public override void Load(EventData.SEvent sEvent) {
        base.Load(sEvent);
        var tournamentSEvent = sEvent as EventData.STournamentEvent;
        // Entries are matched by tournament type, so one saved entry can serve each type.
        var sPartData = tournamentSEvent.ps.Find(x => x.t == type);

        Id = sPartData.id;
        Position = sPartData.pos;
        // LastPosition and LastScores are set equal to the loaded values, so loading never reports
        // a rise or a score gain by itself.
        LastPosition = Position;
        Status = sPartData.st;
        EndTime = sPartData.et;
        Scores = sPartData.s;
        PrevScores = sPartData.prevScores;
        LastScores = Scores;

        IndividualScore = sPartData.ins;
        PrevIndividualScore = sPartData.pins;
    }
    #endregion

    public virtual void ProcessComplete(Action<TournamentPart> OnSuccessGetReward, bool withReward = true) {

    }

    public virtual ProductsPack GetReward(int level) {
        // The first reward in list order whose level is at least the given rank wins. With levels
        // 1, 3 and 10, rank 2 gets the level 3 pack and rank 11 gets null.
        for (int i = 0; i < rewards.Count; i++) {
            var reward = rewards[i];
            if (level <= reward.level) {
                return reward.pack;
            }
        }
        return null;
    }

    public virtual ProductsPack GetReward() {
        return GetReward(Position);
    }

    public virtual void GetLeaderBoard(Action<TournamentLeaderBoardData> callback) {
        // The general leaderboard is requested. The callback gets the entry whose type matches
        // this part, or null on failure or when no entry matches.
        GameServer.Instance.TournamentServer.GetLeaderBoards((x) => OnGetLeaderBoard(x, callback), type, TeamLeaderboardTypes.general);
    }

    protected virtual void OnGetLeaderBoard(TournamentLeaderBoardResponse x, Action<TournamentLeaderBoardData> callback) {
        if (x.Status != GameServerResponseStatus.Ok) {
            EventHelper.SafeCall(callback, null);
            return;
        }

        for (int i = 0; i < x.data.Length; i++) {
            var data = x.data[i];
            if (data.type == type.ToString()) {
                UpdateCommunalScore(data);
                EventHelper.SafeCall(callback, data);
                return;
            }
        }

        EventHelper.SafeCall(callback, null);
    }

    private void UpdateCommunalScore(TournamentLeaderBoardData leaderboard) {
        if (leaderboard == null) {
            return;
        }

        // The communal score is the sum of every score in the leaderboard list.
        CommunalScore = 0;
        for (int i = 0; i < leaderboard.list.Length; i++) {
            CommunalScore += leaderboard.list[i].score;
        }
    }

    protected virtual void PlayCutScene() {
        // set tournament to cutscene node
        var nodes = cutScene.stage[0].action;
        // Only the actions of the cutscene's first stage are given this tournament.
        for (int i = 0; i < nodes.Count; i++) {
            if(nodes[i] is ITournamentNode) {
                (nodes[i] as ITournamentNode).SetTournament(this);
            }
        }

        ActionManager.Instance.PlayQuestObject(cutScene, new Quest());
		// Once the cutscene finishes, the server is told the tournament is finished, and the
		// answer goes to OnSuccessComplete.
		ActionManager.AddOnFinishCallback(() => GameServer.Instance.TournamentServer.FinishTournament(Id, OnSuccessComplete));
    }

    public virtual void OnSuccessComplete(UserTournamentResponse data) {
        if (data.Status == GameServerResponseStatus.Ok) {
            Debug.LogFormat("Tournament {0} finish {1} ", Id, data.data.st);

            // On success, everything is saved first, then the reward callback runs, then analytics
            // are sent and both positions are reset to 0.
            StorageController.Instance.SaveAll(false);
			EventHelper.SafeCall(m_OnSuccessGetReward, this);
            SendAnalytics(data);
            ClearLastPositionByLeaderboard(0);
        }
        else if(data.code == 102) { // tournament has been took 
            Debug.LogFormat("Tournament {0} has been took {1} ", Id, data.data.st);
            EventHelper.SafeCall(m_OnSuccessGetReward, this);
        }
    }

    public virtual void SendAnalytics(UserTournamentResponse data) {
        var dtoData = new DTOTournamentEnd() {
            rank = this.Position,
            tournamentType = (int)type,
            score = Scores,
            tournamentId = Id
        };

        AnalyticsController.Instance.Call<ITournamentsHandler>((x) => x.TournamentEnd(dtoData));
    }
}
