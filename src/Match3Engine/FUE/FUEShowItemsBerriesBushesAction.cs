/*
 * Supplies FUESearchBushesStepData as the step data for the shared helper-item flow.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.FUE
{
    [NodeGroup("Action")]
    public class FUEShowItemsBerriesBushesAction : FUEShowItemsAction
    {
        [SerializeField]
        protected FUESearchBushesStepData data;
        public override FUEBaseStepData GetActionData() => data;
    }
}
