/*
 * Sets the named animator bool to a fixed value each time the state is entered.
 */
using UnityEngine;

namespace CharacterSystem.MecanimStateMachine
{
public class SetBool : StateMachineBehaviour
{
    public string name;
    public bool value;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool(name, value);
    }
}
}
