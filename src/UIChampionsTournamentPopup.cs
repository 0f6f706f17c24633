/*
 * Champions tournament popup that finds the champions part of a team tournament, requests its
 * players leaderboard and shows it, or shows an error panel when the reply has no teams. The
 * nested ChampionsTournament class owns the request. It refuses to start a second request while
 * one is waiting and stores the last valid reply. The results and battle-finished buttons pass
 * that stored reply on to their popups. Test data set in the Inspector can replace the network
 * reply or stand in for it.
 */
using Tournaments.Network;
using UnityEngine;
using UnityEngine.Events;


public class UIChampionsTournamentPopup : UISpecialEventPopup
{
    /// <summary>
    /// Serializable subclass, so a UnityEvent with a bool argument can be set up in the Inspector.
    /// </summary>
    [System.Serializable]
    public class BoolEvent : UnityEvent<bool>
    {
    }

    [SerializeField] protected string tooltipTextKey;

    protected TeamsTournamentEventItem _teamsTournamentItem;

    protected ChampionsTournamentPart _championsPart;

    protected ChampionsTournament _tournament;

    protected ChampionsTournamentLeaderboardData _leaderBoard;

    [Header("UIChampionsTournamentPopup")]
    public UIChampionsTournamentLeaderboard leaderboard;
    public GameObject waiting;

    public GameObject somethingWentWrong;
    [SerializeField] public string _resultPopupName;
    [SerializeField] public string _battleFinishedPopupName;
    /// <summary>
    /// Raised with the same flag that is given to the error panel: true when the panel is shown and
    /// false when it is hidden.
    /// </summary>
    public BoolEvent onSomethingWentWrong;

    public KeySheetPair notReadyText;

    public class ChampionsTournament
    {
        /// <summary>
        /// True while a request is in flight; GetLeaderBoard ignores calls until the reply clears
        /// it.
        /// </summary>
        public bool waiting;

        public readonly ChampionsTournamentPart championsPart;

        protected UIChampionsTournamentPopup championsPopup;

        public ChampionsTournamentLeaderboardData championsLeaderBoard;

        public ChampionsTournament(ChampionsTournamentPart part, UIChampionsTournamentPopup popup)
        {
            championsPart = part;
            championsPopup = popup;
        }

        public void GetLeaderBoard(Tournaments.Network.TeamLeaderboardTypes teamTableType)
        {
            if (!waiting)
            {
                waiting = true;
                championsPart.GetChampionsLeaderBoard(OnGotChampionsLeaderBoard, teamTableType);
            }
        }

        protected void OnGotChampionsLeaderBoard(ChampionsTournamentLeaderboardData leaderBoardData)
        {
            waiting = false;

            // Only replies with a teams array replace the stored board, so a failed reply keeps
            // the last good one. The popup is still told, so it can show the error.
            if (leaderBoardData != null && leaderBoardData.teams != null)
            {
                championsLeaderBoard = leaderBoardData;
            }

            championsPopup.UpdateLeaderBoard(leaderBoardData);
        }
    }

    protected override void OnInit(InGameEvents.CompositeEventItem specialEvent)
    {
        base.OnInit(specialEvent);

        _teamsTournamentItem = specialEvent as TeamsTournamentEventItem;

        // Takes the first ChampionsTournamentPart only. With none, _tournament stays null and
        // UpdateLeaderBoardBase can only use test data.
        foreach (var part in _teamsTournamentItem.parts)
        {
            if (part is ChampionsTournamentPart championsPart)
            {
                _tournament = new ChampionsTournament(championsPart, this);
                _championsPart = championsPart;
                break;
            }
        }
    }

    public string _infoPopupName;

    public override void UpdateElements()
    {
        base.UpdateElements();

        UpdateLeaderBoardBase();
    }

    public void UpdateLeaderBoardBase()
    {
        if (_tournament != null)
        {
            _tournament.GetLeaderBoard(Tournaments.Network.TeamLeaderboardTypes.players);
        }
        else if (withoutRequest && useTestData)
        {
            UpdateLeaderBoard(testData);
        }
    }

    public virtual void UpdateLeaderBoard(ChampionsTournamentLeaderboardData leaderBoardData)
    {
        ShowSomethingWentWrong(false);

        // useTestData replaces whatever the request returned, including null.
        if (useTestData)
        {
            leaderBoardData = testData;
        }

        ShowWaiting(false);

        // A reply without teams counts as a failure, and _leaderBoard keeps its previous value.
        if (leaderBoardData != null && leaderBoardData.teams != null)
        {
            leaderboard.SetData(leaderBoardData);
            _leaderBoard = leaderBoardData;

        }
        else
            ShowSomethingWentWrong(true);
    }

    public void ShowSomethingWentWrong(bool state)
    {
        somethingWentWrong.SetActive(state);

        onSomethingWentWrong.Invoke(state);
    }

    public void ShowWaiting(bool state)
    {
        waiting.SetActive(state);
    }

    public void OpenResultsPopup()
    {
        // Uses the board stored by the nested request object and does nothing until a valid reply
        // has arrived.
        if (_tournament.championsLeaderBoard == null) return;

        CloseWindow();

        var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIChampionsTournamentResultPopup>(_resultPopupName);
        popup.Init(_teamsTournamentItem);
        popup.UpdateLeaderBoard(_tournament.championsLeaderBoard);
        popup.OpenWindow();
    }

    public void OpenBattleFinishPopup()
    {
        if (_tournament.championsLeaderBoard == null) return;

        CloseWindow();

        var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIChampionsBattleFinishedPopup>(_battleFinishedPopupName);
        popup.Init(_teamsTournamentItem);
        popup.UpdateLeaderBoard(_tournament.championsLeaderBoard);
        popup.OpenWindow();
    }

    public void OpenInfoPopup()
    {
        UIPopupWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIPopupWindow>(_infoPopupName);
        CloseWindow();

        // This window closes first and reopens only when the info popup reports Denied.
        window.OpenPopup(x =>
        {
            if (x.CallbackType == PopupCallbackType.Denied)
            {
                OpenWindow();
            }
        }, false);
        HideHUD();
    }

    [SerializeField]
    protected string tooltipPopupName = "RewardTooltipWithText";


    [Space]
    public bool useTestData;
    public bool withoutRequest;
    public ChampionsTournamentLeaderboardData testData;
}
