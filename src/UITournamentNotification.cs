/*
 * A tournament event notification that, on each event update, looks up the part of the
 * TournamentEventItem matching the serialized type and drives the timer from that part, falling
 * back to the base event timer while there is no part or its EndTime is 0.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class UITournamentNotification : UIEventNotification {

	public TournamentEventItem.TournamentType type;

    protected TournamentPart m_TournamentPart;

    public UITournamentNotification() {

    }

    protected TournamentEventItem m_TournamentEventItem {
        get {
            return m_Item as TournamentEventItem;
        }
    }

    public override void Init(InGameEvents.EventItem item) {
        base.Init(item);
        UpdateScore();
    }

    #region score
    public virtual void UpdateScore() {}
    #endregion

    protected override void OnUpdateEvent () {
        // The part is refreshed first so the timer step below reads the current part's seconds
        // left.
        UpdatePart();
        UpdateTimerElemets();
    }

    protected void UpdatePart() {
        if(m_TournamentEventItem != null) {
            m_TournamentPart = m_TournamentEventItem.GetTournamentPartByType(type);
        }
    }

    #region TIMER
    protected override void UpdateTimerElemets() {
        if(timerTextElement == null && timerUpdater == null) return;

        if(GetSecondsLeft() <= 0) {
            OffTimer();
        }
        else {
            StartTimer();
        }
    }
    protected override int GetSecondsLeft() {
        if (m_TournamentPart == null || m_TournamentPart.EndTime == 0) {
            return base.GetSecondsLeft();
        }
        return m_TournamentPart.GetSecondsLeft();
    }
    #endregion
}
