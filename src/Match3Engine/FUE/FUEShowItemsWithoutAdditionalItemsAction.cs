/*
 * Tutorial step that disables the HUD buttons and shows a mask and a popup at fixed positions. It
 * then waits for the popup to close or for its click timeout to pass. Unlike its sibling actions,
 * it creates no additional items.
 */
using Match3Engine;
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using Assets.Scripts.Cutscene;
using DG.Tweening;
using UnityEngine.Events;


namespace Match3Engine.FUE
{
    [NodeGroup(FUEAttribute.ACTION)]
    public class FUEShowItemsWithoutAdditionalItemsAction : FUEAction
    {
        #region Fields ang Properties
        [SerializeField]
        protected FUESimpleStepData data;

        [SerializeField]
        protected FUEWaitUntilClickCondition condition;
        #endregion

        #region Methods
        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons();

            float scale = data.GetScale();
            // The mask is centred at Vector2.zero rather than at a searched position.
            ShowMask(data.maskProperties, Vector2.zero, 0, 1, 2.0f * scale, scale, 1);
            // Needs at least one entry in popupShownPositions.
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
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
