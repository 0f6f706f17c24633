/*
 * Passes when a named quest's completion matches isComplete, recomputed in Update for the base
 * GetState. For example, with isComplete false, a quest in any status other than Complete passes.
 */
using System;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Quest")]
    [Serializable]
    public class CompleteQuestConditionNode : ConditionNode
    {
        public string QuestName;
        public bool isComplete;

        public override void Update()
        {
            Quest quest = QuestSystem.Instance.GetQuestByName(QuestName);
            if (quest == null)
            {
                // Clearing _state here stops an earlier true from lasting after the quest can no
                // longer be found.
                _state = false;
                return;
            }
            
            // The chain below comes down to _state = (val == isComplete). A missing quest is
            // always false.
            bool val = quest.Status == Quest.State.Complete;
            if (isComplete && val != false)
                _state = true;
            else if (isComplete && !val)
                _state = false;
            else if (!isComplete && val != false)
                _state = false;
            else if (!isComplete && !val)
                _state = true;
        }
    }
}
