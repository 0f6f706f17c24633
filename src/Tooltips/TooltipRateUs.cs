/*
 * Rate-us tooltip, ready only when the player has never rated and the level condition holds. Show
 * queues "RateUsPopup" with the source set to "level_finished" and "user".
 */
using Assets.Scripts.Cutscene;
using Match3Engine;
using UnityEngine;

namespace Tooltips
{
    [NodeGroup("Tooltips")]
    public class TooltipRateUs : TooltipData
    {
        public ComparerType comparerType;
        public LevelCondition levelInfo;
        public override bool IsReady()
        {
            // The rated flag is the value TooltipsController cached at init. Because &&
            // short-circuits, the level condition is not evaluated once the player has rated.
            return !MonoSingleton<TooltipsController>.Instance.EverRatedUs &&
                   levelInfo.IsReady(comparerType, LevelLoadController.Match3Type,LevelLoadController.LevelKey, LevelLoadController.CurrentLevel);
        }

        public override void Show()
        {
            var rateUsPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIRateUsPopup>("RateUsPopup");
            rateUsPopup.SetScreenSource("level_finished", "user");
            rateUsPopup.OpenWindowInQueue();
        }
    }
}
