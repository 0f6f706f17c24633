/*
 * Tooltip entry whose IsReady always returns false and whose Show does nothing, so ShowTooltip's
 * readiness scan never selects it.
 */
using Assets.Scripts.Cutscene;
using Match3Engine;
using Spine.Unity;
using UnityEngine;

namespace Tooltips
{
    [NodeGroup("Tooltips")]
    public class TooltipPushEnable : TooltipData
    {
        public ComparerType comparerType;
        public LevelCondition levelInfo;

        public override bool IsReady()
        {
          return false;
        }

        public override void Show()
        {
        }
    }
}
