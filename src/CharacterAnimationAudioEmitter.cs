/*
 * Lets animation-event sounds through only when the character's renderer is visible to some
 * camera, skipping them when the controller or renderer is missing.
 */
using CharacterSystem;
using UnityEngine;

[RequireComponent(typeof(CharacterAnimatorController))]
public class CharacterAnimationAudioEmitter : AnimationAudioEmitter
{
    public CharacterAnimatorController animatorController;
    
    public override void AnimationSound(string containerAndClip)
    {
        if (animatorController == null)
            return;
        if (animatorController.Renderer == null)
            return;
        if (!animatorController.Renderer.isVisible)
            return;
        base.AnimationSound(containerAndClip);
    }

    /// <summary>
    /// The editor's Reset fills this reference from the required component.
    /// </summary>
    private void Reset()
    {
        animatorController = GetComponent<CharacterAnimatorController>();
    }
}
