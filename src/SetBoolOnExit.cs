/*
 * Sets the named animator bool to variableValue, false by default, whenever the state is exited.
 */
using UnityEngine;

public class SetBoolOnExit : StateMachineBehaviour
{
    public string variableName;
    public bool variableValue = false;

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);

        animator.SetBool(variableName, variableValue);
    }
}
