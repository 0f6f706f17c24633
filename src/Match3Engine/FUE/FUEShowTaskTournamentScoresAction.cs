/*
 * Tutorial step that points at the tournament scores on the task panel. It disables HUD buttons
 * and waits for the progress panel to stop animating. It then shows the mask, popup and additional
 * items, and finishes on popup close or timeout.
 */
using Match3Engine;
using UnityEngine;

using System.Collections;

using Assets.Scripts.Cutscene;

namespace Match3Engine.FUE
{
    [NodeGroup(FUEAttribute.ACTION)]
    public class FUEShowTaskTournamentScoresAction : FUEShowUIAction
    {
        #region Fields ang Properties
        [SerializeField]
        protected FUESearchTaskTournamentScoresStepData data;

        [SerializeField]
        protected FUEWaitUntilClickCondition condition;
        #endregion

        #region Methods
        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons();

            float scale = data.GetScale();

            // Mask and popup positions are taken only once the progress panel has stopped
            // animating.
            yield return new WaitUntil(() => !HUDController.Instance.ProgressPanelTrans.IsAnimationPlaying());
            ShowMask(data.maskProperties, data.GetPosition(), 1, 1, 2.0f * scale, scale, 1);
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey, data.popupAdditionalIcons);

            // FUEShowUIAction places the items between the target and the popup.
            ShowAdditionalItems();

            yield break;
        }

        public override FUEBaseStepData GetActionData()
        {
            return data;
        }
        public override FUECondition GetActionFinishCondition()
        {
            return condition;
        }
        #endregion
    }
}
