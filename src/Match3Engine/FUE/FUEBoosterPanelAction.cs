/*
 * Step that leads the player to the booster panel. It unlocks the booster button and waits for the
 * panel to open, then puts the mask and popup on the anchor from data. It also tops up the chosen
 * booster and reports the grant to analytics. The step ends through condition, which is marked
 * finished by the first click on the hammer, glove or cross rocket button.
 */
namespace Match3Engine.FUE
{
    using Assets.Scripts.Cutscene;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    [NodeGroup("Action")]
    public class FUEBoosterPanelAction : FUEShowUIAction
    {
        /// <summary>
        /// When set, that first click also deselects the booster button.
        /// </summary>
        [SerializeField]
        protected bool deselectBooster;

        [SerializeField]
        protected FUESearchAnchorStepData data;

        [SerializeField]
        protected FUEWaitUntilButtonClickedStepData condition;

        /// <summary>
        /// Booster granted by this step; it is Hammer unless changed in the inspector.
        /// </summary>
        [SerializeField]
        protected BoosterType boosterType = BoosterType.Hammer;

        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons();

            HUDController.EnableBoosterButton();

            HUDController.HiddenLockBoosterButton(true);

            // Waits until the booster panel's tween reports the panel as shown before placing the
            // mask and popup.
            yield return new WaitUntil(() => MonoSingleton<HUDController>.Instance.BoosterPanelTrans.isElementShown == true);

            Vector2 position = data.GetPosition();

            float scale = data.GetScale();

            // The mask fades in and shrinks from twice the target scale down to it over one
            // second.
            ShowMask(data.maskProperties, position, 0, 1, scale * 2, scale, 1);

            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey, data.popupAdditionalIcons);

            ShowAdditionalItems();

            // Removing one and then adding one leaves the player with at least one booster: a
            // count of 0 ends at 1, and a count of 3 goes to 2 and back to 3.
            if (MonoSingleton<GameController>.Instance.GetBoosterCount(boosterType) > 0)
            {
                MonoSingleton<GameController>.Instance.AddBooster(boosterType, -1);
            }

            MonoSingleton<GameController>.Instance.AddBooster(boosterType, 1);

            // The balance sent is read after the grant, so it already includes the added booster.
            MonoSingleton<AnalyticsController>.Instance.Call<IProductHandler>(x =>
            {
                x.ProductMovements(new DTOProduct
                {
                    productId = (int)(ProductID.BoosterHammer),
                    productName = "BoosterHammer",
                    movement_source_type_id = AnalyticsConstants.GetMovementSourceId(LevelLoadController.Match3Type),
                    product_action_id = (int)AnalyticsConstants.ProductMovementActionId.Rewarded,
                    amount = 1,
                    movement_source_id = "Match3",
                    action = AnalyticsConstants.ProductMovementAction.Rewarded,
                    triggerId = LevelLoadController.CurrentLevel.ToString(),
                    triggerSourceId = LevelLoadController.Match3Type == Match3Type.Default ? Match3Type.Default.ToString() : LevelLoadController.Match3Type + "_" + LevelLoadController.LevelKey,
                    product_balance = MonoSingleton<GameController>.Instance.GetBoosterCount(boosterType)
                });
            });

            HUDController.RefreshBoosterButton();

            HUDController.HiddenLockBoosterButton(false);

            // The delegate is declared as null first so that the lambda can refer to itself when
            // unsubscribing.
            UnityEngine.Events.UnityAction clickEvent = null;

            clickEvent = () =>
            {
                condition.isFinished = true;

                if (deselectBooster)
                {
                    HUDController.DeselectBoosterButton();
                }

                // The listener removes itself from all three buttons, so only the first click on
                // any of them finishes the condition.
                MonoSingleton<HUDController>.Instance.hammerButton.button.onClick.RemoveListener(clickEvent);
                MonoSingleton<HUDController>.Instance.gloveButton.button.onClick.RemoveListener(clickEvent);
                MonoSingleton<HUDController>.Instance.crossRocketButton.button.onClick.RemoveListener(clickEvent);
            };

            MonoSingleton<HUDController>.Instance.hammerButton.button.onClick.AddListener(clickEvent);
            MonoSingleton<HUDController>.Instance.gloveButton.button.onClick.AddListener(clickEvent);
            MonoSingleton<HUDController>.Instance.crossRocketButton.button.onClick.AddListener(clickEvent);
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
