/*
 * Sets the named animator bool to variableValue, false by default, whenever the state is entered.
 */
using UnityEngine;

public class SetBoolOnEnter : StateMachineBehaviour
{
    public string variableName;
    public bool variableValue = false;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        animator.SetBool(variableName, variableValue);
    }
}
