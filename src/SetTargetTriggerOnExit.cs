/*
 * When the state exits, fires a trigger on another object's animator found by name. Characters are
 * searched first through the GameController, then registered animation objects, using the first
 * match; nothing happens if no animator is found. The trigger is reset and then set, so it ends
 * set whatever its earlier state.
 */
using System.Collections.Generic;
using CharacterSystem;
using UnityEngine;

internal class SetTargetTriggerOnExit : StateMachineBehaviour
{
    public string targetName;
    public string variableName;


    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {        
        Animator targetAnim = null;
        BaseCharacter baseCharacter = MonoSingleton<GameController>.Instance.GetCharacterByName(targetName, true);
        if (baseCharacter != null)
        {
            targetAnim = baseCharacter.AnimController.Animator;
        }
        else
        {
            List<AnimationObject> animationObjects = new List<AnimationObject>();
            animationObjects = MonoSingleton<GameController>.Instance.GetAnimationObjectByName(targetName);
            if (animationObjects.Count > 0)
            {
                targetAnim = animationObjects[0].AnimController.Animator;
            }
        }

        if (targetAnim != null)
        {
            targetAnim.ResetTrigger(variableName);
            targetAnim.SetTrigger(variableName);
        }

        
    }
}
