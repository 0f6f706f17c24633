/*
 * Tooltip that is ready only when the current match-3 level satisfies the configured comparison;
 * showing it queues the follow-us popup window.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Tooltips
{
    [NodeGroup("Tooltips")]
    public class TooltipFollowUs : TooltipData
    {        
        public ComparerType comparerType;
        public LevelCondition levelInfo;
        
        public override bool IsReady()
        {
           // Once the tooltips controller reports EverFollowUs, this tooltip never becomes ready
           // again.
           return !MonoSingleton<TooltipsController>.Instance.EverFollowUs
                  && levelInfo.IsReady(comparerType, Match3Engine.LevelLoadController.Match3Type, Match3Engine.LevelLoadController.LevelKey, Match3Engine.LevelLoadController.CurrentLevel);
        }

        public override void Show()
        {
            UIFollowUsPopup followUsPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIFollowUsPopup>("FollowUsPopup");
            followUsPopup.OpenWindowInQueue();
        }
    }
}
