/*
 * When the inherited wait ends, writes a random integer below numberOfStates into the named
 * parameter, then fires the inherited trigger, without calling the base Action.
 */
using System;
using UnityEngine;


public class WaitAndSetRandomInt : WaitAndSetTrigger
{   
    public string intParameterName;
    public int numberOfStates;

    public override void Action(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        int currentState = UnityEngine.Random.Range(0, numberOfStates);
        animator.SetInteger(intParameterName, currentState);
        animator.SetTrigger(trigger);
    }
}
