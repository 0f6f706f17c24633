/*
 * Enables the assigned AudioSource on request, but only while music is on; it never disables the
 * source.
 */
using UnityEngine;

public class AudioSourceActivator : MonoBehaviour
{
    public AudioSource audioSource;

    public void ActiveAudioSource()
    {
        if (AudioManager.Instance.IsMusicOn())
        {
            audioSource.enabled = true;
        }
    }
}
