/*
 * Holds the named animator bool true while inside a sub-state machine: it is set on entering
 * through the Entry node and cleared on leaving through the Exit node.
 */
using UnityEngine;

public class SetStateMachineBool : StateMachineBehaviour
{
    public string variableName;
    
    override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        base.OnStateMachineEnter(animator, stateMachinePathHash);
        animator.SetBool(variableName, true);
    }
    
    override public void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        base.OnStateMachineExit(animator, stateMachinePathHash);
        animator.SetBool(variableName, false);
    }
}
