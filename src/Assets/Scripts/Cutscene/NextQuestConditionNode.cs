using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Old")]
    internal class NextQuestConditionNode : ConditionNode
    {
        public string NextQuestName = string.Empty;

        public override void Update()
        {
            // Each quest resets _state until the named quest is found, which ends the search. An empty list
            // leaves _state unchanged.
            var excludedQuests = QuestSystem.Instance.GetCurrentChapter().GetCurrentDay().GetAvailableQuests();
            foreach (var quest in excludedQuests)
            {
                _state = false;
                if (quest.Id == NextQuestName)
                {
                    _state = true;
                    break;
                }
            }
        }
    }
}
