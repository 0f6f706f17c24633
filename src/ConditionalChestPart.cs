/*
 * Chest part whose progress is a count of completed levels, kept in _currentLevel and saved to and
 * loaded from the event's progress field. The reward counts as received once that count reaches
 * match3Data.step while the chest is not locked. FinishEvent sets the event's end date to zero and
 * asks the event controller to refresh events.
 */
using Assets.Scripts.Cutscene;
using Chests;
using System.Collections.Generic;
using UnityEngine;

[NodeGroup("ConditionalChests")]
public class ConditionalChestPart : ChestPart
{
    [SerializeField]
    public List<Match3EventData> additionalMatch3Data = new List<Match3EventData>();

    private int _currentLevel;
    public override int CurrentLevel => _currentLevel;

    public void IncrementLevel()
    {
        _currentLevel++;
    }

    public void ResetProgress()
    {
        _currentLevel = 0;
    }

    public override void Save(EventData.SEvent sEvent)
    {
        base.Save(sEvent);

        sEvent.progress = _currentLevel;
    }

    public override void Load(EventData.SEvent sEvent)
    {
        base.Load(sEvent);

        _currentLevel = sEvent.progress;
    }

    public bool IsRewardReceived ()
    {
        return _currentLevel >= match3Data.step && !m_LockChest;
    }

    public void FinishEvent ()
    {
        EventItem.EndDate = 0;
        GameController.Instance.EventController.UpdateEvents();
    }
}
