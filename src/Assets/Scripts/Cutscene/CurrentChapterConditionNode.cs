/*
 * Chapter condition: compares ChapterName with the live quest system's current chapter or, when no
 * quest system instance exists, with the chapter recorded in the local saves.
 */
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Old")]
    internal class CurrentChapterConditionNode : ConditionNode
    {
        public string ChapterName;

        public override void Update()
        {
            if (QuestSystem.HasInstance)
            {
                _state = ChapterName == QuestSystem.Instance.CurrentChaperId;
            }
            else
            {
                _state = ChapterName == GlobalStorageController.Instance.LocalStorage.GetLocalSaves().questData.currentChapter;
            }
        }
    }
}
