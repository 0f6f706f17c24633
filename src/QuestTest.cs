/*
 * Plays through quests automatically. Each run takes the first available quest and completes it at
 * once; a zero quest is completed and skipped, and the quest named as maximum in game settings is
 * locked instead. A finished action queue triggers the next quest, while DoNext logs the current
 * quest as failed, force-finishes its tracking action, soft-stops the queue and moves on. Nothing
 * happens until the base test is ready.
 */
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using System.Collections.Generic;
using System.Linq;

public class QuestTest : BaseTest
{
    protected string m_MaxQuestName;
    protected Quest m_CurrentQuest;
    protected List<Quest> m_Quests = new List<Quest>();
    
    public override void OnDisable()
    {
        GameController.OnGameReady -= OnGameReady;
        ActionManager.OnQueueFinished -= QuestComplete;
    }

    protected override void OnInit()
    {
        m_MaxQuestName = ResourceManager.GetGameSettings().maxQuest;
        ActionManager.OnQueueFinished += QuestComplete;
        
        // Starts at once only when the game has started, autostart is set and no action queue is
        // running; otherwise the next queue finish starts the first quest.
        if (GameController.GameStarted 
            && autostart 
            && !MonoSingleton<ActionManager>.Instance.IsRunning)
        {
            RunNextQuest();
        }
        
    }

    protected override void DoNext()
    {
        base.DoNext();
        StopQuest();
    }
    
    public void StopQuest()
    {
        if (m_CurrentQuest == null) { return; }
        
        UnityEngine.Debug.LogError("Quest Fail " + m_CurrentQuest.Id);

        m_CurrentQuest = null;
        // Finishing the pending TrackQuestCompletedNode and soft-stopping the queue abandon the
        // current quest before the next one starts.
        MonoSingleton<ActionManager>.Instance.FinishActionYetNotFoundType(typeof (TrackQuestCompletedNode));
        MonoSingleton<ActionManager>.Instance.SoftStop();
        RunNextQuest();
    }
    
    public void QuestComplete()
    {
        if (!m_IsReady) { return; }

        if (m_CurrentQuest == null)
        {
            RunNextQuest();
            return;
        }
        
        UnityEngine.Debug.Log("Quest Complete " + m_CurrentQuest.Id);
        RunNextQuest();
    }
    
    public void RunNextQuest()
    {
        if (!m_IsReady) { return; }

        MonoSingleton<QuestSystem>.Instance.GetAllAvailableQuests(ref m_Quests);
        m_CurrentQuest = m_Quests.FirstOrDefault();
        
        if (m_CurrentQuest != null)
        {
            // The maximum quest is locked rather than run, and the search repeats for another
            // quest.
            if (m_CurrentQuest.Id == m_MaxQuestName)
            {
                m_CurrentQuest.Status = Quest.State.Locked;
                RunNextQuest();
                return;
            }

            if (m_CurrentQuest.IsZeroQuest)
            {
                m_CurrentQuest.Complete();
                RunNextQuest();
                return;
            }
            
            UnityEngine.Debug.Log("Quest Start " + m_CurrentQuest.Id);
            m_CurrentTime = 0;
            m_CurrentQuest.Complete();
        }
        else
        {
            UnityEngine.Debug.Log("Complete All Quests");
        }
    }
}
