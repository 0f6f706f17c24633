/*
 * Plays a quest-object cutscene once per load, only after the event has started, and marks it
 * viewed when the action manager reports that the scene has finished.
 */
using System;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;

public abstract class CutscenePart : InGameEvents.EventPart
{
    /// <summary>
    /// Not serialized, so the flag is false again after every load.
    /// </summary>
    [NonSerialized]
    private bool m_Viewed;

    public QuestObject cutScene;

    public bool Viewed
    {
        get
        {
            return m_Viewed;
        }
        set
        {
            m_Viewed = value;
        }
    }

    public override void OnInit()
    {
    }

    public virtual void PlayCutScene(QuestObject scene)
    {
        if (!base.EventItem.IsStarted() || Viewed)
        {
            return;
        }
        if (scene == null)
        {
            UnityEngine.Debug.LogWarning("Cutscene is null");
            return;
        }
        MonoSingleton<ActionManager>.Instance.PlayQuestObject(scene, new Quest(), false);
        // Viewed stays false until this finish callback fires, so a call made before then plays
        // the scene again.
        ActionManager.AddOnFinishCallback(delegate
        {
            OnComplete();
        });
    }

    public virtual void OnComplete()
    {
        Viewed = true;
    }
}
