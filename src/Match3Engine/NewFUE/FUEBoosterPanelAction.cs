/*
 * A tutorial step that spotlights the booster panel and makes sure the player holds a hammer
 * booster. PlayAction locks the HUD except the booster button and waits for the panel to appear.
 * It then places the mask and popup from the serialized step data and adjusts the hammer count.
 * The same data and click condition are handed to the step runner through the two getters.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEBoosterPanelAction : FUEShowUIAction
    {
        [SerializeField] protected FUESearchBoosterPanelStepData data;
        [SerializeField] protected FUEWaitUntilButtonClickedStepData condition;

        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons();
            HUDController.EnableBoosterButton();
            HUDController.HiddenLockBoosterButton(true);
            // Mask and popup are placed only after the booster panel reports itself shown.
            yield return new WaitUntil(() =>
                MonoSingleton<HUDController>.Instance.BoosterPanelTrans.isElementShown);
            var position = data.GetPosition();
            var boosterScale = data.GetScale();
            ShowMask(data.maskProperties, position, 0f, 1f, 2f * boosterScale, boosterScale, 1f);
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            ShowAdditionalItems();
            // With three hammers this goes 3, 2, 3, so the count is unchanged; with none it goes 0
            // to 1.
            if (MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Hammer) > 0)
                MonoSingleton<GameController>.Instance.AddBooster(BoosterType.Hammer, -1);
            MonoSingleton<GameController>.Instance.AddBooster(BoosterType.Hammer, 1);
            MonoSingleton<AnalyticsController>.Instance.Call<BraredexBackofficeAnalyticsController>(x => x.ProductMovements(
                11, "BoosterHammer",
                AnalyticsConstants.GetMovementSourceId(LevelLoadController.Match3Type),
                8, 1, 0, string.Empty, "Match3"));
            // The button is refreshed before it is unlocked, so it shows the new count.
            HUDController.RefreshBoosterButton();
            HUDController.HiddenLockBoosterButton(false);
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
