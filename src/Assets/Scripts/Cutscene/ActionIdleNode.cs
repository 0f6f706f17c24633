/*
 * Node that fills an ActionStage with its stage name, weight, conditions and actions, and points
 * each condition and action back at that stage through ParentStage; null entries in either list
 * are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class ActionIdleNode : Node, IActionsContainer
    {
        public int weight;
        public string stageName = "idle";
        public List<ConditionNode> condition = new List<ConditionNode>();
        public List<ActionNode> action = new List<ActionNode>();

        /// <summary>
        /// Appends to the stage's lists rather than replacing them, so calling this twice on one
        /// stage doubles its conditions and actions.
        /// </summary>
        public void SetActions(ActionStage stage)
        {
            stage.Name = stageName;
            stage.Weight = weight;
            for (int i = 0; i < condition.Count; i++)
            {
                ConditionNode cond = condition[i];
                if (cond != null)
                {
                    stage.Conditions.Add(cond);
                    cond.ParentStage = stage;
                }
            }
            for (int i = 0; i < action.Count; i++)
            {
                ActionNode act = action[i];
                if (act != null)
                {
                    stage.ActionQueue.Add(act);
                    act.ParentStage = stage;
                }
            }
        }
    }
}
