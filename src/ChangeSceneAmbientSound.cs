/*
 * Once the game is ready, points the ambient controller at this scene's bundle and container and
 * starts it, then puts the previous names back when this object is destroyed.
 */
using UnityEngine;

public class ChangeSceneAmbientSound : MonoBehaviour
{
    public string ambientAudioBundle;
    public string ambientAudioContainer;
    protected string lastBundle;
    protected string lastContainer;

    void Awake()
    {
        // Captured before SetData changes them so that OnDestroy can restore the controller's
        // earlier source.
        lastBundle = AudioManager.Instance.ambientPlayers.AmbientAudioBundle;
        lastContainer = AudioManager.Instance.ambientPlayers.AmbientAudioContainer;
        GameController.OnGameReady += OnGameReady;
    }

    void OnGameReady()
    {
        AudioManager.Instance.ambientPlayers.enabled = true;
        AudioManager.Instance.ambientPlayers.SetData(ambientAudioBundle, ambientAudioContainer);
        AudioManager.Instance.ambientPlayers.PlayAmbient();
    }

    void OnDestroy()
    {
        GameController.OnGameReady -= OnGameReady;

        if (AudioManager.HasInstance)
        {
            // Restoring the names also clears the controller's cache and swap time, so its next
            // switch draws from the old container.
            AudioManager.Instance.ambientPlayers.SetData(lastBundle, lastContainer);
        }
    }
}
