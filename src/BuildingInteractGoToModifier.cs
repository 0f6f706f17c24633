/*
 * Interaction modifier that sends a randomly chosen named character to run one of the weighted
 * action stages loaded by the base class. When a point name is set, the first GoToNamedPointNode
 * in the duplicated stage is redirected to that point and facing direction before the stage is
 * queued on the character's AI.
 */
using System.Linq;
using Assets.Scripts.Cutscene;
using UnityEngine;

public class BuildingInteractGoToModifier : BuildingInteractModifier
{
    public string pointName;
    public int directionToLook;

    public string[] targets;

    protected override void Action()
    {
        // An empty targets list is logged and the interaction does nothing.
        if (targets.Count() <= 0)
        {
            Debug.LogException(
                new System.Exception(transform.name + " BuildingInteractGoToModifier \"Targets\" are empty."));
            return;
        }

        // Random.Range with int arguments excludes the upper bound, so every index is a valid
        // pick.
        var characterName = targets[UnityEngine.Random.Range(0, targets.Length)];
        var targetChar = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName, true);

        if (targetChar)
        {
            // Indexing the weight-expanded array makes stages with higher weight more likely; the
            // duplicate is passed whether several characters could be picked.
            var actionStage = stagesByWeight[UnityEngine.Random.Range(0, stagesByWeight.Length)]
                .DuplicateWithConditions(targets.Length > 1);
            if (!string.IsNullOrEmpty(pointName))
            {
                var gotoNamedPointNode =
                    actionStage.ActionQueue.Find(e => e.GetType() == typeof(GoToNamedPointNode))
                        as GoToNamedPointNode;
                gotoNamedPointNode.DirectionToLookAfter = directionToLook;
                gotoNamedPointNode.pointName = pointName;
            }

            // Only the duplicate is modified and queued, so the loaded stage asset stays
            // unchanged.
            targetChar.CharacterAI.AddStageToActionQueue(actionStage, true);
        }
    }
}
