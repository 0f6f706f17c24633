/*
 * Base for components that play a single sound through AudioManager. A clipType of None plays the
 * custom container and clip as a scene sound, and any other type plays the matching default UI
 * sound.
 */
using UnityEngine;

public class AudioEmitter : MonoBehaviour
{
    public AudioClipType clipType;
    public string customClipContainerName;
    public string customClipName;

    public void PlayUISound()
    {
        if (!AudioManager.HasInstance)
            return;

        if (clipType == AudioClipType.None)
            AudioManager.Instance.PlaySceneSound(customClipContainerName, customClipName);
        else
            AudioManager.Instance.PlayDefaultUISound(clipType);
    }
}
