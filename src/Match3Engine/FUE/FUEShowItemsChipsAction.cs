/*
 * Feeds FUESearchByChipStepData into the inherited helper-item flow.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.FUE
{
    [NodeGroup("Action")]
    public class FUEShowItemsChipsAction : FUEShowItemsAction
    {
        [SerializeField]
        protected FUESearchByChipStepData data;

        public override FUEBaseStepData GetActionData() => data;
    }
}
