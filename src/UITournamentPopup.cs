/*
 * A tabbed tournament leaderboard popup. On its first init, each TournamentPart of the event is
 * wrapped in a Tournament that caches its leaderboard and tracks whether a request is pending and
 * whether its tab is visible. OpenTab swaps the tab visuals and active flags, then asks that
 * tournament for its board. A cached board is shown at once; otherwise one request is sent and the
 * waiting indicator stays up until the callback arrives. UpdateLeaderBoard fills the users
 * container, or shows the error panel when the data is null. UpdateElements marks every cache
 * stale and reopens the last tab, which forces a fresh fetch.
 */
using System.Collections.Generic;
using Tournaments.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITournamentPopup : UISpecialEventPopup
{
    /// <summary>
    /// Visuals for one tab. SetActive switches the enabled and disabled objects, skipping any that
    /// are missing, and on activation swaps the popup mask sprite.
    /// </summary>
    [System.Serializable]
    public class Tab
    {
        public TournamentEventItem.TournamentType tournamentType;
        
        [Header("Components")]
        public GameObject disabled;
        public GameObject enabled;
        
        [Header("Sprites")]
        public Sprite maskSprite;
        
        public void SetActive(bool value, UITournamentPopup popup)
        {
            if (disabled)
                disabled.gameObject.SetActive(!value);
            
            if (enabled)
                enabled.gameObject.SetActive(value);

            if (value && maskSprite)
                popup.mask.sprite = maskSprite;
        }
    }

    /// <summary>
    /// Per-part request state: updated means leaderBoard holds a usable board, and waiting means a
    /// request has been sent and has not returned.
    /// </summary>
    public class Tournament
    {
        public readonly TournamentPart part;
        public Tournaments.Network.TournamentLeaderBoardData leaderBoard;
        
        public bool active;
        public bool updated;
        public bool waiting;

        protected UITournamentPopup popup;

        public Tournament(TournamentPart part, UITournamentPopup popup) {
            this.part = part;
            this.popup = popup;
        }

        public virtual void GetLeaderBoard()
        {
            // A cached board is shown at once. Otherwise a request goes out only if none is
            // pending; while one is pending, the callback does the update.
            if (!updated)
            {
                if (!waiting)
                {
                    waiting = true;
                    part.GetLeaderBoard(OnGotLeaderBoard);
                }
            }
            else
            {
                popup.UpdateLeaderBoard(leaderBoard);
            }
        }

        protected void OnGotLeaderBoard(Tournaments.Network.TournamentLeaderBoardData leaderBoardData)
        {
            waiting = false;
            // A null reply leaves updated false and keeps the older board, so the next
            // GetLeaderBoard call sends a new request.
            if (leaderBoardData != null)
            {
                updated = true;
                leaderBoard = leaderBoardData;
            }

            // Only the visible tab pushes its reply to the popup. A reply for a tab the user has
            // left is cached but not shown. A null reply is still passed on, so the popup shows
            // its error panel.
            if (active)
            {
                popup.UpdateLeaderBoard(leaderBoardData);
            }
        }
    }
    
    /// <summary>
    /// Tab numbers index both tabs and tournaments, so the two lists line up by position.
    /// </summary>
    public Tab[] tabs = new Tab[3];
    public Image mask;
    public Tournaments.UI.UITournamentUsersContainer usersContainer;
    public GameObject waiting;
    public GameObject somethingWentWrong;
    
    [SerializeField]
    private Vector3 _tooltipOffset;
    
    [HeaderAttribute("Tournament Popup")]
    public string helperPopupName = "TournamentHelperPopup";

    [Header("Debug")] public bool useTestData;
    
    [Tooltip("Self position (0 - random)")]
    [Range(0, 100)]
    public int minePos;
    
    [Range(1, 100)]
    public int lastPos;

    protected TournamentEventItem m_tornament;
    protected List<Tournament> tournaments;
    protected int m_lastTab;

    protected override void CreateWindow() {
        base.CreateWindow();
    }

    protected override void OnInit(InGameEvents.CompositeEventItem specialEvent) {
        var tournamentItem = specialEvent as TournamentEventItem;

        // The tournament list is built only once. Later inits keep the first event's list.
        if (m_tornament == null) {
            m_tornament = tournamentItem;
            tournaments = new List<Tournament>();
            foreach (var eventParts in m_tornament.parts) {
                var part = eventParts as TournamentPart;
                if (part != null) {
                    tournaments.Add(new Tournament(part, this));
                }
            }
        }

        base.OnInit(specialEvent);
    }

    public virtual void ShowInfo()
    {
        var win = MonoSingleton<UIMainController>.Instance.GetWindow<UIPopupWindow>(helperPopupName);
        win.OpenPopup();
    }

    public override void InitElements() {
        StartTimer();
    }

    public override void UpdateElements() {
        for (int i = 0; i < tournaments.Count; i++)
        {
            if (tournaments[i] != null) {
                tournaments[i].updated = false;
            }
        }
        OpenTab(m_lastTab);
    }

    protected override void StartTimer()
    {
        if (timerTextElement == null)
            return;
        
        base.StartTimer();
    }

    protected override int GetSecondsLeft() {
        // The timer counts down for the part of the selected tab.
        if (tournaments[m_lastTab] == null) {
            return base.GetSecondsLeft();
        } else {
            return tournaments[m_lastTab].part.GetSecondsLeft();
        }
    }

    public virtual void UpdateLeaderBoard(Tournaments.Network.TournamentLeaderBoardData leaderBoardData)
    {
        ShowSomethingWentWrong(false);
        var tournament = tournaments[m_lastTab].part;

        // Debug path: replaces the data with 100 generated users, self at minePos, and overrides
        // the part's LastPosition with lastPos.
        if (useTestData)
        {
            leaderBoardData = Tournaments.UI.UITournamentTestUsersData.NewTestData(minePos, 100);
            tournament.LastPosition = lastPos;
        }
            
        ShowWaiting(false);
        
        if (leaderBoardData != null)
        {
            // The part's LastPosition goes to the container, and the part then clears it against
            // the self position the container found.
            usersContainer.SetData(leaderBoardData, tournament.LastPosition);
            tournament.ClearLastPositionByLeaderboard(usersContainer.SelfPosition);
        }
        else
        {
            ShowSomethingWentWrong(true);
        }
    }

    public virtual void OpenTab(int tab)
    {
        usersContainer.Clear();
        usersContainer.currentType = tab;

        // The old tab is switched off before the new one is switched on. Reopening the same tab
        // therefore ends with it on.
        tabs[m_lastTab].SetActive(false, this);
        tabs[tab].SetActive(true, this);

        tournaments[m_lastTab].active = false;
        tournaments[tab].active = true;
            
        m_lastTab = tab;

        ShowSomethingWentWrong(false);
        tournaments[tab].GetLeaderBoard();
        // If the board was cached, the data is already shown and waiting is false. If a request is
        // pending, the indicator stays up until UpdateLeaderBoard hides it.
        ShowWaiting(tournaments[tab].waiting);
    }

    public void ShowWaiting(bool state)
    {
        waiting.SetActive(state);
    }

    public void ShowSomethingWentWrong(bool state)
    {
        if (state)
        {
            // Showing the error also clears the rows, so stale entries do not sit under the error
            // panel.
            usersContainer.Clear();
        }
        somethingWentWrong.SetActive(state);
    }

    public virtual void ShowRewardTooltip(Tournaments.UI.UITournamentUser user)
    {
        var tooltip = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>("RewardTooltip");
        if (tooltip)
        {
            // The reward is looked up by the row's rank in the selected tournament. The tooltip is
            // placed at the row's reward icon plus the serialized offset.
            var products = tournaments[m_lastTab].part.GetReward(user.Origin.rank).Products;
            tooltip.SetData(products, user.rewardIcon.transform.position + _tooltipOffset);
            tooltip.OpenWindow();
        }
    }

    public void UseTestDataTrigger()
    {
        useTestData = !useTestData;
    }
}
