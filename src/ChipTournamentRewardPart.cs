/*
 * Reward part for a chip tournament that compares the collected chip count with each reward's
 * level threshold. OnInit caches the tournament item and its TournamentPart. After that, each
 * UpdateEvent with auto-open enabled and the tournament joined opens the event popup if some
 * reward has been reached but not yet received. Subclasses change where the count comes from by
 * overriding GetCollectedChipCount.
 */
using Assets.Scripts.Cutscene;
using InGameEvents;
using UnityEngine;

[NodeGroup("Tournament")]
public class ChipTournamentRewardPart : RewardPart
{
    protected TournamentPart _tournamentPart;
    private TournamentEventItem _tournament;

    [SerializeField]
    private bool _isAutoOpenReward;

    public override void OnInit()
    {
        base.OnInit();

        _tournament = EventItem as TournamentEventItem;
        _tournamentPart = EventItem.GetPart<TournamentPart>();
    }

    public override void UpdateEvent()
    {
        base.UpdateEvent();
        if (_isAutoOpenReward && _tournament.Joined)
        {
            CheckForNewRewardReceived();
        }
    }

    /// <summary>
    /// Virtual: the communal subclass runs this only after its leaderboard request returns.
    /// </summary>
    protected virtual void CheckForNewRewardReceived()
    {
        if (IsNewRewardReceived())
        {
            EventItem.ShowPopup();
        }
    }

    /// <summary>
    /// Returns true at the first reward that is both unreceived and reached. For example, levels 10
    /// and 30 with the first already received and a count of 35 give true at index 1. With no
    /// rewards the result is false.
    /// </summary>
    public bool IsNewRewardReceived()
    {
        for (int i = 0; i < rewards.Count; i++)
        {
            RewardEventData rewardData = rewards[i];
            if (!IsRewardReceived(i) && GetCollectedChipCount() >= rewardData.level)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the tournament score by default; the communal subclass returns the shared score
    /// instead.
    /// </summary>
    public virtual int GetCollectedChipCount()
    {
        return _tournamentPart.Scores;
    }
}
