/*
 * Tutorial step that runs inside the out-of-moves window. It switches the window to its FUE mode,
 * masks and annotates it once it is fully open, and waits for moves to be refilled.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.FUE
{
    [NodeGroup("Action")]
    public class FUERefillMovesAction : FUEAction
    {
        public FUERefillMovesStepData data;
        
        [SerializeField]
        protected FUEEmptyCondition condition;

        public override FUEBaseStepData GetActionData() => data;

        public override FUECondition GetActionFinishCondition() => this.condition;

        public override IEnumerator PlayAction()
        {
            SetAllColliders(true);
            
            UIOutOfMovesWindow outOfMovesWindow = MonoSingleton<UIMainController>.Instance
                .GetWindow<UIOutOfMovesWindow>("OutOfMoves");
            
            // First waits for the window to stop being fully closed. After FUE mode is set, it
            // waits again until the window is completely open, so the popup and mask appear only
            // then.
            yield return new WaitUntil(() => !outOfMovesWindow.IsWindowCompletelyClosed());
            
            outOfMovesWindow.SetFUEMode(true);
                    
            yield return new WaitUntil(() => outOfMovesWindow.IsWindowCompletelyOpen());
            
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey,
                data.popupAdditionalIcons);
            
            ShowMask(data.maskProperties,
                data.GetPosition(), 0, 1f, data.GetScale(), data.GetScale(), 1f);

            // FUE mode is switched off once the logic reports more than zero moves; the step's
            // empty condition is its finish condition.
            yield return new WaitUntil(() => SessionAssistant.logic.MovesCount > 0);
            
            outOfMovesWindow.SetFUEMode(false);
        }
    }
}
