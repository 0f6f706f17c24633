/*
 * On state entry writes a random integer from 0 to numberOfStates − 1 into the named animator
 * parameter; OnStateEnter does not call the empty Action hook.
 */
using System;
using UnityEngine;

public class SetRandomInt : StateMachineBehaviour
{
    public string intParameterName;
    public int numberOfStates;
   
    public virtual void Action(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        int currentState = UnityEngine.Random.Range(0, numberOfStates);
        animator.SetInteger(intParameterName, currentState);
    }
}
