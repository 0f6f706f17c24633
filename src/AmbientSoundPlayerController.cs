/*
 * Plays ambient sound in the main scene by alternating two pairs, each an AudioSource with a mixer
 * snapshot. Each frame, Update calls TrySwitchAmbient. Once the game has started, the main scene
 * is active and the current clip's length has passed, it swaps the two pairs' roles. It then plays
 * a random clip from a lazily loaded AudioDataBase on the new primary and moves to that pair's
 * snapshot. SetData and StopAmbient reset the swap time to zero so the next check switches at
 * once, while PlayAmbient, StopAmbient and scene changes enable or disable the component to start
 * or halt that per-frame check.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

public class AmbientSoundPlayerController : MonoBehaviour
{
    /// <summary>
    /// Bundle and container that the random clips are read from; SetData replaces both, and
    /// ChangeSceneAmbientSound reads them through the public properties to restore them later.
    /// </summary>
    protected string ambient_audio_bundle = "audio";
    protected string ambient_audio_container = "AmbientAudioContainer";

    /// <summary>
    /// One half of the alternating pair: the source that plays a clip and the snapshot that is
    /// transitioned to when this half becomes primary.
    /// </summary>
    [Serializable]
    public class AmbientSoundPlayer
    {
        public AudioSource source;
        public AudioMixerSnapshot snaphot;
    }

    private enum AmbientType
    {
        None,
        Music,
        AmbientSound,
    }

    public AmbientSoundPlayer player1;
    public AmbientSoundPlayer player2;

    /// <summary>
    /// Loaded from ambient_audio_bundle on first need and cached; SetData clears it so the next
    /// switch reloads from the new names.
    /// </summary>
    private AudioDataBase ambientSounds;

    public float transitionDuration;

    private string _activeSceneName;
    private AmbientType _currentAmbientType;
    /// <summary>
    /// Time.time at which the current clip ends; zero means switch on the next check, because
    /// Time.time is never below zero.
    /// </summary>
    private float _nextSwapTime;
    private AmbientSoundPlayer _primaryPlayer;
    private AmbientSoundPlayer _waitingPlayer;

    public string AmbientAudioBundle { get { return ambient_audio_bundle; } }
    public string AmbientAudioContainer { get { return ambient_audio_container; } }

    private void Awake()
    {
        // Must run before any play or stop call, since StopAmbient and both switch methods
        // dereference the two player slots.
        InitPlayers();
    }

    private void Start()
    {
        SceneLoader.Instance.OnSceneChanged += SceneManager_activeSceneChanged;
    }

    private void Update()
    {
        TrySwitchAmbient();
    }

    /// <summary>
    /// Set data for ambient sounds.
    /// </summary>
    /// <param name="bundleName">Bundle name. Bundle should be preloaded.</param>
    /// <param name="containerName">Container name. Container should be in bundle.</param>
    public void SetData(string bundleName, string containerName)
    {
        ambient_audio_bundle = bundleName;
        ambient_audio_container = containerName;
        ambientSounds = null;
        // Makes the next Update pick a clip from the new container instead of waiting for the old
        // clip to end.
        _nextSwapTime = 0f;
    }

    public void PlayAmbient()
    {
        if (!AudioManager.Instance.IsSoundOn())
            return;

        try
        {
            TrySwitchAmbient();
            // Enabling the component keeps Update calling TrySwitchAmbient for the clips that
            // follow.
            enabled = true;
        }
        catch (Exception ex)
        {
            // On failure both sources stop and the scene-change handler is removed before the
            // exception is rethrown, so this controller no longer reacts to later scene loads.
            StopAmbient();
            SceneLoader.Instance.OnSceneChanged -= SceneManager_activeSceneChanged;
            throw ex;
        }
    }

    public void StopAmbient()
    {
        _primaryPlayer.source.Stop();
        _waitingPlayer.source.Stop();
        _currentAmbientType = AmbientType.None;
        // Resetting to zero makes the next PlayAmbient switch immediately instead of waiting out
        // the stopped clip; disabling stops the per-frame checks.
        _nextSwapTime = 0f;
        enabled = false;
    }

    public void SwitchAmbientClip(string audioContainerName, string clipName)
    {
        if (!GameController.GameStarted)
            return;

        if (!ambientSounds)
            ambientSounds = AssetBundlesLoader.Instance.GetBundleAssetByName<AudioDataBase>(ambient_audio_bundle, ambient_audio_container);

        if (!ambientSounds)
            return;

        SwapPlayers();
        _currentAmbientType = GetNewAmbientType();

        if (!AssetBundlesLoader.Instance.IsAssetBundleLoaded(ambient_audio_bundle))
            return;

        if (string.IsNullOrEmpty(audioContainerName) || string.IsNullOrEmpty(clipName))
            return;

        var container = AssetBundlesLoader.Instance.GetBundleAssetByName<AudioDataBase>(ambient_audio_bundle, audioContainerName);
        // This clip comes from audioContainerName rather than the ambient container, but its end
        // time still schedules the next random switch.
        AudioClip clip = container.GetAudioData(clipName).GetSource();
        if (clip == null)
            return;

        _primaryPlayer.source.clip = clip;
        // The next switch is due when this clip ends, e.g. a 42-second clip started at time 100
        // schedules 142.
        _nextSwapTime = UnityEngine.Time.time + _primaryPlayer.source.clip.length;
        _primaryPlayer.source.Play();
        _primaryPlayer.snaphot.TransitionTo(transitionDuration);
    }

    private void InitPlayers()
    {
        _primaryPlayer = player1;
        _waitingPlayer = player2;
    }

    private void SwapPlayers()
    {
        AmbientSoundPlayer temp = _primaryPlayer;
        _primaryPlayer = _waitingPlayer;
        _waitingPlayer = temp;
    }

    private bool TrySwitchAmbient()
    {
        if (!GameController.GameStarted)
            return false;

        if (!ShouldSwitchClip())
            return false;

        if (!ambientSounds)
            ambientSounds = AssetBundlesLoader.Instance.GetBundleAssetByName<AudioDataBase>(ambient_audio_bundle, ambient_audio_container);

        if (!ambientSounds)
            return false;

        // The previous primary becomes the waiting player and is not stopped here; the new
        // primary's snapshot transition over transitionDuration follows.
        SwapPlayers();
        _currentAmbientType = GetNewAmbientType();
        _primaryPlayer.source.clip = ambientSounds.GetRandomClip();
        _nextSwapTime = UnityEngine.Time.time + _primaryPlayer.source.clip.length;
        _primaryPlayer.source.Play();
        _primaryPlayer.snaphot.TransitionTo(transitionDuration);
        return true;
    }

    private bool ShouldSwitchClip()
    {
        return
        SceneLoader.Instance.IsMainScene() &&
            UnityEngine.Time.time >= _nextSwapTime;
    }

    private AmbientType GetNewAmbientType()
    {
        return SceneLoader.Instance.IsMainScene() ? AmbientType.AmbientSound : AmbientType.None;
    }

    private void SceneManager_activeSceneChanged(string prevScene, string newScene)
    {
        // Entering the main scene defers PlayAmbient until the game reports ready; any other scene
        // stops both sources and disables the per-frame check.
        if (SceneLoader.Instance.IsMainScene(newScene))
            GameController.OnGameReady += PlayAmbient;
        else
            StopAmbient();
    }
}
