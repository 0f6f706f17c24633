/*
 * Tooltip step that opens the window named "Journal" and switches its tab group to the "Quests"
 * tab.
 */
using Assets.Scripts.Cutscene;

namespace Tooltips
{
    [NodeGroup("Tooltips")]
    public class TooltipOpenQuests : TooltipOpenJournal
    {
        public override void Show()
        {
            var journalWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal");
            journalWindow.OpenWindow();
            journalWindow.TabGroup.OpenTab("Quests");
        }
    }
}
