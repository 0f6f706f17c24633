using UnityEngine;

public class AnimationAudioEmitter : MonoBehaviour
{

    /// <summary>
    /// Raised by animation (Animation Event)
    /// Usage: clipContainer [space] clipName
    /// </summary>
    /// <param name="containerAndClip"></param>
    public virtual void AnimationSound(string containerAndClip)
    {
        // Animation events can fire before the audio manager exists, so they are ignored then.
        if (!AudioManager.HasInstance)
            return;

        // Splits on space, comma, backslash or slash, so "ui/click" and "ui click" both work.
        string[] containerClip = containerAndClip.Split(' ', ',', '\\', '/');

        // At least two parts are required, otherwise the index throws.
        AudioManager.Instance.PlaySceneSound(containerClip[0], containerClip[1]);
    }
}
