/*
 * Activates the objects registered under AnimationName when the Animator state is entered. On
 * exit, unless onlyActivate is set, it reports AnimationEnd to the character's
 * CharacterAnimatorController and deactivates those objects. Both components are looked up on the
 * Animator's GameObject the first time they are needed and then cached.
 */
using UnityEngine;

public class CallEvent : StateMachineBehaviour
{
    public bool onlyActivate;
    public string AnimationName;
    CharacterSystem.CharacterAnimatorController animController;
    AnimationObjectsActivator animObjActivator;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animObjActivator == null)
            animObjActivator = animator.gameObject.GetComponent<AnimationObjectsActivator>();
        if (animObjActivator != null)
            animObjActivator.SetActiveGameObject(AnimationName, true);
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // With onlyActivate the objects stay active after exit and the controller is never told
        // the animation ended.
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
