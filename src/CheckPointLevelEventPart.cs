/*
 * When a level is lost, or when the game comes back from a match-3 session for this event's key,
 * moves the stored match-3 level back to the highest reached checkpoint.
 */
using UnityEngine;

[System.Serializable]
public class CheckPointLevelEventPart : LevelEventPart
{
    public int[] checkPoints;

    protected override void UpdateFromLevel(bool win)
    {
        if (!win)
        {
            // The rollback is applied before base.UpdateFromLevel processes the loss.
            TryReturnToCheckPoint();
        }
        base.UpdateFromLevel(win);
    }

    public bool TryReturnToCheckPoint()
    {
        AdditionalMatch3Data additionalMatch3Data = GlobalStorageController.Instance.LocalStorage.CachedUserProgress.progressData.GetMatch3Data(match3Data.key, match3Data.type);
        // Scans from the last entry down, so checkPoints must be ascending; e.g. with {0,10,20}
        // and level 15, 20 is skipped and level becomes 10.
        for (int num = checkPoints.Length - 1; num >= 0; num--)
        {
            int checkPoint = checkPoints[num];
            if (additionalMatch3Data.level >= checkPoint)
            {
                additionalMatch3Data.level = checkPoint;
                return true;
            }
        }
        // A level below every checkpoint is left unchanged.
        return false;
    }

    public override void Load(EventData.SEvent sEvent)
    {
        base.Load(sEvent);
        if (MonoSingleton<GameController>.Instance.wasLoadedFromMatch3 && match3Data.key.Equals(GlobalStorageController.Instance.LocalStorage.CachedUserProgress.progressData.mk))
        {
            TryReturnToCheckPoint();
        }
    }
}
