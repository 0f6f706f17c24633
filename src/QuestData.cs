/*
 * Saves the current chapter and day and the status of quests that are Building or Complete. On
 * load it restores those statuses and re-opens the quests they lead to. Apply calls
 * UpdateQuestsRelations before restoring statuses, and it sets the chapter and day last.
 */
using System.Collections.Generic;
using Assets.Scripts.Quests;
using UnityEngine;

[System.Serializable]
public class QuestData : BaseData
{
    [System.Serializable]
    public struct SQuest
    {
        public string              Name;
        public Quest.State         State;
    }

    /// <summary>
    /// These defaults remain for a save that has never run Update: chapter "training", day 1.
    /// </summary>
    public string currentChapter = "training";
    public int currentDay = 1;
    
    public List<SQuest> quests = new List<SQuest>();

    /// <summary>
    /// Stores started and completed quests, the ones Apply restores, so every other quest is left
    /// to QuestSystem's own state on load.
    /// </summary>
    public override void Update()
    {
        currentChapter = QuestSystem.Instance.CurrentChaperId;
        currentDay = QuestSystem.Instance.GetCurrentChapter().CurrentDayId;

        // The list is rebuilt from scratch on each Update, so quests that dropped out of Building
        // or Complete are not kept.
        quests.Clear();
        
        foreach (KeyValuePair<string, Quest> t in QuestSystem.Instance.AllQuests)
        {
            if (t.Value.Status != Quest.State.Complete && t.Value.Status != Quest.State.Building)
            {
                continue;
            }

            // Both fields are assigned before Add, which the struct needs to be definitely
            // assigned.
            SQuest q;
            q.Name = t.Value.Id;
            q.State = t.Value.Status;
            quests.Add(q);
        }
    }

    public override void Apply()
    {
        // This local shadows the field; this.quests is the saved list and quests is the live
        // dictionary.
        Dictionary<string, Quest> quests = QuestSystem.Instance.AllQuests;
        
        QuestSystem.Instance.UpdateQuestsRelations();


        for (int i = 0; i < this.quests.Count; i++)
        {
            SQuest q = this.quests[i];
            Quest savedQuest = QuestSystem.Instance.GetQuestByName(q.Name);

            // Saved names that QuestSystem no longer knows are skipped.
            if (savedQuest == null)
            {
                continue;
            }
            
            // Both Building and Complete make the QuestsOnStart followers available; Complete also
            // opens the QuestsOnFinish followers below.
            if (q.State == Quest.State.Building || q.State == Quest.State.Complete)
            {
                savedQuest.Status = q.State;
                
                foreach (string nextQuest in savedQuest.QuestsOnStart)
                {
                    if (quests.ContainsKey(nextQuest))
                    {
                        quests[nextQuest].MakeAvailable(false);
                    }
                }
            }

            if (q.State == Quest.State.Complete)
            {
                foreach (string nextQuest in savedQuest.QuestsOnFinish)
                {
                    if (quests.ContainsKey(nextQuest))
                    {
                        quests[nextQuest].MakeAvailable(false);
                    }
                }
            }
        }
        
        QuestSystem.Instance.CurrentChaperId = currentChapter;
        QuestSystem.Instance.GetCurrentChapter().CurrentDayId=currentDay;
    }
}
