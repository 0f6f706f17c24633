/*
 * Extends FUEMatchSlotsAction to change the shown moves count when the scene is restored.
 */
using System.Collections;
using UnityEngine;
using Match3Engine.FUE;
namespace Match3Engine.NewFUE
{
    [Assets.Scripts.Cutscene.NodeGroup("Action")]
    public class FUEMatchAddMoveAction : FUEMatchSlotsAction
    {
        public int deltaMovesCount;

        public override IEnumerator SetSceneDefault(float delay)
        {
            yield return new WaitForSeconds(0.1f);
            // Shows MovesCount minus deltaMovesCount (20 moves with a delta of 3 shows 17), then
            // runs the base restore.
            HUDController.SetMovesCount(SessionAssistant.MovesCount - deltaMovesCount);
            yield return base.SetSceneDefault(delay);
        }
    }

}
