/*
 * Does the same work as CallEvent at sub-state-machine level. Entering the state machine activates
 * the AnimationName objects through AnimationObjectsActivator. Leaving it, unless onlyActivate is
 * set, reports AnimationEnd to CharacterAnimatorController and deactivates the objects. The
 * components are fetched lazily from the Animator's GameObject and then cached.
 */
using UnityEngine;

public class CallEventStateMachine : StateMachineBehaviour
{
    public bool onlyActivate;
    public string AnimationName;
    CharacterSystem.CharacterAnimatorController animController;
    AnimationObjectsActivator animObjActivator;
    public override void OnStateMachineEnter( Animator animator, int stateMachinePathHash)
    {
        if (animObjActivator == null)
            animObjActivator = animator.gameObject.GetComponent<AnimationObjectsActivator>();
        if (animObjActivator != null)
            animObjActivator.SetActiveGameObject(AnimationName, true);
    }
    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        // With onlyActivate the objects remain active and no end is reported.
        if (onlyActivate)
            return;
        if (animController == null)
            animController = animator.gameObject.GetComponent<CharacterSystem.CharacterAnimatorController>();
        animController.AnimationEnd(AnimationName);
        if (animObjActivator == null)
            animObjActivator = animator.gameObject.GetComponent<AnimationObjectsActivator>();
        if (animObjActivator != null)
            animObjActivator.SetActiveGameObject(AnimationName, false);
    }
}
