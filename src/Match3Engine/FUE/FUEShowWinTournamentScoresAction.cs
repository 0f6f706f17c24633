/*
 * Tutorial step shown over the level-complete window to point at the tournament score. Before it
 * plays, SetSceneBeforAction enables all board colliders, turns hints on and disables HUD buttons.
 * PlayAction then waits for the window to finish opening, calls HideAlice, and places the mask,
 * popup and items.
 */
using Match3Engine;
using UnityEngine;

using System.Collections;

using Assets.Scripts.Cutscene;

namespace Match3Engine.FUE
{
    [NodeGroup(FUEAttribute.ACTION)]
    public class FUEShowWinTournamentScoresAction : FUEShowUIAction
    {
        #region Fields ang Properties
        [SerializeField]
        protected FUESearchWinTournamentScoresStepData data;

        [SerializeField]
        protected FUEWaitUntilClickCondition condition;
        #endregion

        #region Methods
        public override void SetSceneBeforAction()
        {
            SetAllColliders(true);
            SessionAssistant.main.showHint = true;

            HUDController.DisableButtons();
        }
        

        public override IEnumerator PlayAction()
        {
            UILevelCompleteWindow completeWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");

            // The mask and popup go up only after the window reports it is completely open.
            yield return new WaitUntil(() => completeWindow.IsWindowCompletelyOpen());

            HUDController.HideAlice(true);
            // Buttons are disabled again here, after the wait.
            HUDController.DisableButtons();

            float scale = data.GetScale();

            Vector2 position = data.GetPosition();
            ShowMask(data.maskProperties, position, 0, 1, 2.0f * scale, scale, 1);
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
