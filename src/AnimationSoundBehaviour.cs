/*
 * Plays one fixed scene sound on entering an animator state, handing container, clip name and
 * timeDelay to InvokeHelper.Invoke with AudioManager.PlaySceneSound.
 */
using UnityEngine;

public class AnimationSoundBehaviour: StateMachineBehaviour
{
    public string audioContainerName;
    public string audioClipName;
    
    public float timeDelay;
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        // No clip name means no sound.
        if (string.IsNullOrEmpty(audioClipName))
        {
            return;
        }
        
        InvokeHelper.Invoke(MonoSingleton<AudioManager>.Instance.PlaySceneSound,
            audioContainerName, audioClipName, timeDelay);
    }
}
