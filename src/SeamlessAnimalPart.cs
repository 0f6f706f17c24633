/*
 * Keeps the best moves count for a collect event and stores it in the save data's progress field.
 */
using Assets.Scripts.Cutscene;
using static EventData;
using InGameEvents;
using UnityEngine;

[NodeGroup("Other")]
public class SeamlessAnimalPart : EventPart
{
    CollectEventItem m_EventItem;

    [SerializeField] public int _maxMovesCount;
    [SerializeField] public int _lastMovesCount;

    public override void OnInit()
    {
        m_EventItem = (CollectEventItem)EventItem;
    }

    /// <summary>
    /// Only a new record is stored, and the old record becomes the last one. For example, max 5
    /// followed by 8 gives last 5 and max 8; a later 3 changes nothing.
    /// </summary>
    public void SaveNewMovesAmount(int amount)
    {
        if (amount > _maxMovesCount)
        {
            _lastMovesCount = _maxMovesCount;
            _maxMovesCount = amount;
        }
    }

    public override void Save(SEvent sEventData)
    {
        base.Save(sEventData);
        SEvent data = sEventData;

        data.progress = _maxMovesCount;
    }

    public override void Load(SEvent sEventData)
    {
        base.Load(sEventData);
        SEvent data = sEventData;

        _maxMovesCount = data.progress;
        // After loading, last and max are equal until a new record arrives.
        _lastMovesCount = data.progress;
    }
}
