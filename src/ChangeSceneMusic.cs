/*
 * Once the game is ready, replaces the music clip with this scene's clip and plays it, remembering
 * the previous clip for later.
 */
using UnityEngine;

public class ChangeSceneMusic : MonoBehaviour
{
    public AssetBundleAudioClip sceneMusic;
    private AudioClip lastMusic;

    void Awake()
    {
        lastMusic = AudioManager.Instance.gameMusic.clip;
        GameController.OnGameReady += OnGameReady;
    }

    void OnGameReady()
    {
        AudioManager.Instance.gameMusic.clip = sceneMusic.GetSource();
        AudioManager.Instance.gameMusic.Play();
    }

    void OnDestroy()
    {
        GameController.OnGameReady -= OnGameReady;

        if (AudioManager.HasInstance)
        {
            // Only the clip is restored here; playback is not restarted.
            AudioManager.Instance.gameMusic.clip = lastMusic;
        }
    }
}
