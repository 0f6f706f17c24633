/*
 * Plays a clip from a named container with AudioManager.PlaySceneSound, on Start when playOnAwake
 * is set or whenever Play is called; without an AudioManager instance it does nothing.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

public class AudioClipComponent : MonoBehaviour
{

    public bool playOnAwake;
    public string containerName;
    public string clipName;


    public void Start()
    {
        if (playOnAwake)
        {
            Play();
        }
    }

    public void Play()
    {
        if (MonoSingleton<AudioManager>.HasInstance)
        {
            MonoSingleton<AudioManager>.Instance.PlaySceneSound(containerName, clipName);
        }
    }
}
