/*
 * Event handler contract, extending IEventHandler, that receives a Quest through CompleteQuest.
 */
using Assets.Scripts.Core;

namespace Assets.Scripts.Quests.EventSystem
{
    public interface IQuestHandler : IEventHandler
    {
        void CompleteQuest(Quest quest);
    }
}
