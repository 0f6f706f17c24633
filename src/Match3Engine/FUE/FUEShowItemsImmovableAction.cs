/*
 * Helper-item step with immovable-item data that, before running, clears every object left under
 * the popup root.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.FUE
{
    [NodeGroup("Action")]
    public class FUEShowItemsImmovableAction : FUEShowItemsAction
    {
        [SerializeField]
        protected FUESearchItemsImmovableStepData data;

        public override FUEBaseStepData GetActionData() => data;
        
        public override void SetSceneBeforAction()
        {
            base.SetSceneBeforAction();
            if (FUEController.fueInProgress.popup.root.childCount > 0)
            {
                var rect = FUEController.fueInProgress.popup.root;
                // Destroy takes effect after the frame's update, so childCount stays fixed while
                // this loop runs.
                for(int i = 0; i < rect.childCount; i++)
                    Destroy(rect.GetChild(i).gameObject);
            }
        }
    }
}
