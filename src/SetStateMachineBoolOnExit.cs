using UnityEngine;

public class SetStateMachineBoolOnExit : StateMachineBehaviour
{
    public string variableName;
    public bool variableValue = false;

    // OnStateMachineExit is called when exiting a state machine via its Exit node
    override public void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        base.OnStateMachineExit(animator, stateMachinePathHash);
        animator.SetBool(variableName, variableValue);
    }
}
