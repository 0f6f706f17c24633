/*
 * Plays one randomly picked scene sound on entering an animator state, handing the container name,
 * clip and timeDelay to InvokeHelper.Invoke with AudioManager.PlaySceneSound.
 */
using UnityEngine;

public class AnimationRandomSoundBehaviour : StateMachineBehaviour
{
    public string audioContainerName;
    public string[] audioClips;
    
    public float timeDelay;
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        if (audioClips.Length < 1)
        {
            return;
        }

        // Integer Range excludes its max, so any slot can be picked; an empty slot plays nothing.
        var clipName = audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
        if (string.IsNullOrEmpty(clipName))
        {
            return;
        }
        
        InvokeHelper.Invoke(MonoSingleton<AudioManager>.Instance.PlaySceneSound,
            audioContainerName, clipName, timeDelay);
    }
}
