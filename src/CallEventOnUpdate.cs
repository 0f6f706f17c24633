/*
 * Each frame the state runs, ends the pending animation when the controller is waiting and
 * currentAnimation matches. AnimationEnd clears the wait, so later frames do nothing.
 */
using UnityEngine;

public class CallEventOnUpdate : StateMachineBehaviour
{
    public string AnimationName;
    CharacterSystem.CharacterAnimatorController animController;
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animController == null)
            animController = animator.gameObject.GetComponent<CharacterSystem.CharacterAnimatorController>();
        if (animController != null && animController.isWaitEndAnimation && animController.currentAnimation == AnimationName)
            animController.AnimationEnd(AnimationName);
    }
}
