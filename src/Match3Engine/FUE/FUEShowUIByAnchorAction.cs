/*
 * Tutorial step that highlights a UI position found by anchor. It disables HUD buttons, shows the
 * mask there along with the popup, and places additional items between them. It finishes on popup
 * close or the click timeout.
 */
using Match3Engine;
using UnityEngine;

using System.Collections;

using Assets.Scripts.Cutscene;

namespace Match3Engine.FUE
{
    [NodeGroup(FUEAttribute.ACTION)]
    public class FUEShowUIByAnchorAction : FUEShowUIAction
    {
        #region Fields ang Properties
        [SerializeField]
        protected FUESearchAnchorStepData data;

        [SerializeField]
        protected FUEWaitUntilClickCondition condition;
        #endregion

        #region Methods
        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons();

            Vector2 position = data.GetPosition();
            float scale = data.GetScale();
            // Opacity comes from the step's mask settings, where sibling actions pass a fixed 1.
            ShowMask(data.maskProperties, position, 0, data.maskProperties.opacity, 2.0f * scale, scale, 1);
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey, data.popupAdditionalIcons);
            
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
