/*
 * On state entry picks a random index below numberOfStates and writes it as a 0–1 float: with 4
 * states the value is 0, 1/3, 2/3 or 1.
 */
using UnityEngine;

public class SetRandomFloat : StateMachineBehaviour
{
    public string floatParameterName;
    public int numberOfStates;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        int currentState = Random.Range(0, numberOfStates);
        animator.SetFloat(floatParameterName, currentState / (numberOfStates - 1f));
    }
}
