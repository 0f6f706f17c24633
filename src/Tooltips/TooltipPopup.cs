/*
 * Tooltip that is ready when its level condition holds under the chosen comparer for the current
 * match-3 type, level key and level. When shown, it queues the window named popupName.
 */
using Assets.Scripts.Cutscene;
using Match3Engine;
using UnityEngine;

namespace Tooltips
{
    [NodeGroup("Tooltips")]
    public class TooltipPopup : TooltipData
    {
        public string popupName;
        public ComparerType comparerType;
        public LevelCondition levelInfo;
        public override bool IsReady()
        {
            return levelInfo.IsReady(comparerType, LevelLoadController.Match3Type,LevelLoadController.LevelKey, LevelLoadController.CurrentLevel);
        }

        public override void Show()
        {
            var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseWindow>(popupName);
            // When no window is found for popupName, Show does nothing.
            if (popup != null)
            {
                popup.OpenWindowInQueue();
            }
        }
    }
}
