/*
 * Unlock conditions are first read from XML and then queried. This condition is met when the
 * current quest chapter's LocationIndex is at least the index read from the locationindex
 * attribute.
 */
using System;
using System.Xml;

public abstract class UnlockConditionBase
{
    public abstract bool IsFullfilled();

    public abstract bool ReadXml(XmlReader subtree);
}

public class UnlockConditionLocationUnlocked : UnlockConditionBase
{
    int _locationIndex;
    
    public UnlockConditionLocationUnlocked()
    {
    }

    public override bool IsFullfilled()
    {
        // Uses the current chapter without a null check, so QuestSystem must already have a
        // current chapter.
        var chapter = Assets.Scripts.Quests.QuestSystem.Instance.GetCurrentChapter();
        return chapter.LocationIndex >= this._locationIndex;
    }

    public override bool ReadXml(XmlReader subtree)
    {
        try
        {
            // Convert.ToInt32 turns a missing attribute (null) into 0, which any chapter index of
            // 0 or more satisfies. A non-numeric value throws; the error is logged and false is
            // returned.
            this._locationIndex = Convert.ToInt32(subtree.GetAttribute("locationindex"));
            
            return true;

        }
        catch( Exception e )
        {
            UnityEngine.Debug.LogError( e.Message );
        }
        return false;
    }
}
