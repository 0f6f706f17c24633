/*
 * Step that leaves the board and HUD active until the session is playing. After a further 0.2
 * seconds it blocks the HUD buttons and shows the mask and popup over the anchor from data.
 */
namespace Match3Engine.FUE
{
    using Assets.Scripts.Cutscene;
    using Match3Engine.FUE;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Events;

    [NodeGroup("Action")]
    public class FUEFindBoosterOnPanel : FUEShowUIAction
    {
        [SerializeField]
        protected FUESearchAnchorStepData data;

        [SerializeField]
        protected FUEWaitUntilClickCondition condition;

        public override IEnumerator PlayAction()
        {
            SetAllColliders(true);

            HUDController.EnableButtons();

            // Raises the matching counter right away; the popup's onClose handler lowers it again,
            // so the two balance only once the popup closes.
            SessionAssistant.main.matching++;

            yield return new WaitUntil(() => SessionAssistant.main.isPlaying == true);

            yield return new WaitForSeconds(0.2f);

            HUDController.DisableButtons();

            Vector2 position = data.GetPosition();

            float scale = data.GetScale();

            ShowMask(data.maskProperties, position, 0, 1, scale * 2, scale, 1);

            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey, data.popupAdditionalIcons);

            ShowAdditionalItems();

            UnityAction onClick = () =>
            {
                SessionAssistant.main.matching--;
                onClick = null;
            };

            FUEController.fueInProgress.popup.onClose = onClick;

        }

        public override FUEBaseStepData GetActionData()
        {
            return data;
        }

        public override FUECondition GetActionFinishCondition()
        {
            return condition;
        }
    }
}
