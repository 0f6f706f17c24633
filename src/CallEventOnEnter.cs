/*
 * On entering the state, ends the controller's pending animation, but only when its
 * currentAnimation equals AnimationName.
 */
using UnityEngine;

public class CallEventOnEnter : StateMachineBehaviour
{
    public string AnimationName;
    CharacterSystem.CharacterAnimatorController animController;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animController == null)
            animController = animator.gameObject.GetComponent<CharacterSystem.CharacterAnimatorController>();
        if (animController != null && animController.currentAnimation == AnimationName)
            animController.AnimationEnd(AnimationName);
    }
}
