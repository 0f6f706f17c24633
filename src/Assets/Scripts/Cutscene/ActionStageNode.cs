/*
 * Holds a named, ordered list of action nodes and loads them into an ActionStage, resetting each
 * node to Waiting and linking it back to that stage.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Cutscene
{
    public class ActionStageNode : Node, IActionsContainer
    {
        public bool enable = true;
        public string stageName = "stage";
        public List<ActionNode> action = new List<ActionNode>();
        
        public void SetActions(ActionStage stage)
        {
            for (int i = 0; i < action.Count; ++i)
            {
                var actionNode = action[i];
                // Null entries are skipped, so the stage queue gets only real nodes, in list
                // order.
                if (actionNode != null)
                {
                    actionNode.CurrentState = ActionNode.State.Waiting;
                    stage.ActionQueue.Add(actionNode);
                    actionNode.ParentStage = stage;
                }
            }
        }
    }
}
