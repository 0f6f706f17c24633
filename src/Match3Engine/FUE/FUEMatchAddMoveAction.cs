/*
 * Match tutorial step that, when the scene is restored, shows the moves counter lowered by
 * deltaMovesCount.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.FUE
{
    [NodeGroup("Action")]
    public class FUEMatchAddMoveAction : FUEMatchSlotsAction
    {
        public int deltaMovesCount;
        public override IEnumerator SetSceneDefault(float delay)
        {
            yield return new WaitForSeconds(0.1f);
            // With MovesCount 20 and deltaMovesCount 5 the HUD reads 15. It is set after a 0.1 s
            // wait and before the base restore runs.
            HUDController.SetMovesCount(SessionAssistant.MovesCount - deltaMovesCount);
            yield return base.SetSceneDefault(delay);
        }
    }
}
