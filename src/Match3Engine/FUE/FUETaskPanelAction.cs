/*
 * Highlights the task panel in a tutorial step. PlayAction disables the HUD buttons, masks the
 * panel's position, opens the hint popup and places pointer items. The returned step data and
 * click condition feed the inherited pointer placement and the step's finish.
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
    /// <summary>
    /// Highlights the task panel and waits for a click or the timeout.
    /// </summary>
    [NodeGroup(FUEAttribute.ACTION)]
    public class FUETaskPanelAction : FUEShowUIAction
    {
        #region Fields ang Properties
        [SerializeField]
        protected FUESearchTaskPanelStepData data;

        [SerializeField]
        protected FUEWaitUntilClickCondition condition;
        #endregion

        #region Methods
        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons();

            Vector2 position = data.GetPosition();
            float scale = data.GetScale();
            ShowMask(data.maskProperties, position, 0, 1, 2.0f * scale, scale, 1);

            // Only the first shown position is read, so popupShownPositions needs at least one
            // entry.
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey, data.popupAdditionalIcons);

            ShowAdditionalItems();

            yield break;
        }

        /// <summary>
        /// The inherited pointer placement casts this data to FUESearchItemStepData and fails on
        /// null, so the assigned data must be of that kind.
        /// </summary>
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
