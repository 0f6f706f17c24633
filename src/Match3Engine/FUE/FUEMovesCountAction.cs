/*
 * Tutorial step that masks the moves counter, shows its popup and helper items, then counts the
 * HUD moves number up to SessionAssistant.MovesCount. It ends on a click condition.
 */
using System.Collections;
using Assets.Scripts.Cutscene;

namespace Match3Engine.FUE
{
    [NodeGroup("Action")]
    public class FUEMovesCountAction : FUEShowUIAction
    {
        [UnityEngine.SerializeField]
        protected FUESearchMovesCountStepData data;

        [UnityEngine.SerializeField]
        protected FUEWaitUntilClickCondition condition;

        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons();
            
            UnityEngine.Vector2 position = data.GetPosition();
            float scale = data.GetScale();
            
            ShowMask(data.maskProperties,
                position, 1f, 1f, 2f * scale, scale, 1);
            
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey,
                data.popupAdditionalIcons);
            
            ShowAdditionalItems();

            // The counter rises by one every 0.25 s, so going from 0 to 3 takes three steps and
            // 0.75 s. If the HUD already shows at least MovesCount, nothing changes.
            while (HUDController.GetMovesCount() < SessionAssistant.MovesCount)
            {
                HUDController.SetMovesCount(HUDController.GetMovesCount() + 1);
                yield return new UnityEngine.WaitForSeconds(0.25f);
            }
        }

        public override FUEBaseStepData GetActionData() => data;

        public override FUECondition GetActionFinishCondition() => condition;
    }
}
