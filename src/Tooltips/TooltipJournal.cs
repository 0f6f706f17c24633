/*
 * Journal tooltips are ready whenever the current match-3 type, key and level satisfy the
 * configured comparison. The animal variant opens the Journal window directly instead of queuing
 * it, then switches to its Animal tab.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Tooltips
{
    [NodeGroup("Tooltips")]
    public class TooltipOpenAnimalQuests : TooltipOpenJournal
    {
        public override void Show()
        {
            UIQuestJournalWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal");
            window.OpenWindow();
            window.TabGroup.OpenTab("Animal");
        }
    }
    
    public abstract class TooltipOpenJournal : TooltipData
    {
        public ComparerType comparerType;
        public LevelCondition levelInfo;
        
        public override bool IsReady()
        {
            return levelInfo.IsReady(comparerType, Match3Engine.LevelLoadController.Match3Type, Match3Engine.LevelLoadController.LevelKey, Match3Engine.LevelLoadController.CurrentLevel);
        }
    }
}
