/*
 * Central audio control over a music source, a UI one-shot source, a scene one-shot source and the
 * ambient controller. It is driven by two on/off flags persisted in PlayerPrefs and by whether the
 * main scene is active. UpdateAll reloads the flags and pushes them to sources and mixer-group
 * volumes, scene changes set the main-scene flag and start or stop music, and ad start and finish
 * handlers save, clear and restore the flags. UI sounds come from one container in the "audio"
 * bundle, loaded once, while scene sounds come from containers looked up by name and cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public static class AudioMixerGroupExtension
{
    /// <summary>
    /// Name of the exposed mixer parameter; SetVolume writes it on the mixer that owns the group,
    /// not under a per-group name.
    /// </summary>
    public static readonly string VOLUME = "Volume";

    public static void SetVolume(this AudioMixerGroup mixerGroup, float volume)
    {
        // Converts linear gain to decibels after clamping it to 0.0001..20: 1 gives 0 dB, 0 is
        // clamped and gives -80 dB, and 20 gives about 26 dB.
        volume = Mathf.Log10(Mathf.Clamp(volume, 0.0001f, 20f)) * 20f;
        mixerGroup.audioMixer.SetFloat(VOLUME, volume);
    }

    public static void SetPitch(this AudioMixerGroup mixerGroup, float pitch)
    {
        mixerGroup.audioMixer.SetFloat("Pitch", pitch);
    }
}

/// <summary>
/// Class for managing all audio sources.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
    #region defaults
    /// <summary>
    /// Clip names that PlayDefaultUISound looks up in this container.
    /// </summary>
    private const string UI_AUDIO_CONTAINER = "UiAudioContainer";
    private const string UI_BUTTON = "ui_button";
    private const string UI_CLICK = "ui_click";
    private const string UI_WINDOW_CLOSE = "ui_window_close";
    private const string UI_WINDOW_OUT = "ui_window_out";
    private const string UI_WINDOW_IN = "ui_window_in";
    private const string APPEAR_OBJECTS = "appear_objects";
    private const string APPEAR_ROADS = "appear_roads";
    private const string APPEAR_PLANTS = "appear_plants"; 
    private const string UI_REWARD = "ui_reward";
    private const string UI_POPUP = "ui_popup";
    private const string UI_SWITCH = "ui_switch";
    #endregion

    #region fields
    public AudioSource gameMusic;
    public AudioSource uiAudioSource;
    public AudioSource sceneAudioSource;
    public AmbientSoundPlayerController ambientPlayers;
    /// <summary>
    /// Containers found by name in the "audio" bundle; only successful lookups are stored, so a
    /// missing container is looked up again on every request.
    /// </summary>
    private Dictionary<string, AudioDataBase> audioContainers = new Dictionary<string, AudioDataBase>();

    public AudioMixerGroup musicMixer;
    public AudioMixerGroup sfxMixer;

    /// <summary>
    /// What music on?
    /// </summary>
    private bool m_musicOn;

    /// <summary>
    /// What ui sound on?
    /// </summary>
    private bool m_soundOn;

    /// <summary>
    /// Is the main scene active?
    /// </summary>
    private bool m_scene;

    /// <summary>
    /// Default audio clips container.
    /// </summary>
    private AudioDataBase uiAudioContainer;

    /// <summary>
    /// Flag values saved when an ad starts and written back when it finishes or fails.
    /// </summary>
    private bool prevMusic;
    private bool prevSound;
    #endregion

    #region Methods

    #region unity methods
    private void Start()
    {
        UpdateAll();
        // Music stays stopped after the flags are applied until a main-scene change calls
        // UpdateMusicPlayers.
        StopMusic();
        SceneLoader.Instance.OnSceneChanged += SceneManager_activeSceneChanged;
        // Ad events are subscribed only once the game is ready; InitAdsCallback removes itself
        // after running.
        GameController.OnGameReady += InitAdsCallback;
    }

    protected override void OnDestroy()
    {
        // The advertisement singleton may already be gone during teardown, so handlers are removed
        // only when it still exists.
        if (Ads.AdvertisementManager.HasInstance)
        {
            Ads.AdvertisementManager.Instance.OnVideoStarted -= OnAdsWithPlacementStarted;
            Ads.AdvertisementManager.Instance.OnVideoCompleted -= OnAdsFinished;
            Ads.AdvertisementManager.Instance.OnVideoFailed -= OnAdsFinished;
        }

        base.OnDestroy();
    }
    #endregion

    private void InitAdsCallback()
    {
        Ads.AdvertisementManager.Instance.OnVideoCompleted += OnAdsFinished;
        Ads.AdvertisementManager.Instance.OnVideoFailed += OnAdsFinished;
        Ads.AdvertisementManager.Instance.OnVideoStarted += OnAdsWithPlacementStarted;

        GameController.OnGameReady -= InitAdsCallback;
    }

    private void OnAdsFinished(Ads.AdvertisementProvider provider, string placement)
    {
        m_musicOn = prevMusic;
        m_soundOn = prevSound;
        UpdateAll();
    }

    private void OnAdsWithPlacementStarted(Ads.AdvertisementProvider provider, string placement)
    {
        // Saves the flags for OnAdsFinished, then clears both and reapplies state through
        // UpdateAll.
        prevMusic = m_musicOn;
        prevSound = m_soundOn;
        m_musicOn = false;
        m_soundOn = false;
        UpdateAll();
    }

    public void UpdateAll()
    {
        // A stored 0, or no stored value, means on, and the switchers write 1 for muted; false
        // lets the switcher update the players itself.
        SwitchMusic(PlayerPrefs.GetInt("PlayerPrefs.MuteMusic") == 0, false);
        // These updates run regardless because the switchers only update sources when the flag
        // actually changes.
        UpdateMusicPlayers();

        SwitchSound(PlayerPrefs.GetInt("PlayerPrefs.MuteSound") == 0, false);
        UpdateUISource();
        UpdateSoundSources();
    }

    /// <summary>
    /// Plays the default UI sound.
    /// </summary>
    /// <param name="clipType">Clip type.</param>
    public void PlayDefaultUISound(AudioClipType clipType)
    {
        // Types without a case leave this empty, and PlayUISound then plays nothing.
        string clipName = string.Empty;
        switch (clipType)
        {
            case AudioClipType.None:
                return;
            case AudioClipType.DefaultButton:
                clipName = UI_BUTTON;
                break;
            case AudioClipType.DefaultClick:
                clipName = UI_CLICK;
                break;
            case AudioClipType.DefaultCloseButton:
                clipName = UI_WINDOW_CLOSE;
                break;
            case AudioClipType.DefaultWindowClose:
                clipName = UI_WINDOW_OUT;
                break;
            case AudioClipType.DefaultWindowOpen:
                clipName = UI_WINDOW_IN;
                break;
            case AudioClipType.AppearObject:
                clipName = APPEAR_OBJECTS;
                break;
            case AudioClipType.AppearRoads:
                clipName = APPEAR_ROADS;
                break;
            case AudioClipType.ApprearPlants:
                clipName = APPEAR_PLANTS;
                break;
            case AudioClipType.DefaultPopupOpen:
                clipName = UI_POPUP;
                break;
            case AudioClipType.DefaultReward:
                clipName = UI_REWARD;
                break;
            case AudioClipType.DefaultSwitch:
                clipName = UI_SWITCH;
                break;
        }
        PlayUISound(clipName);
    }

    public void PlayDefaultUISound(string clipName)
    {
        PlayUISound(clipName);
    }

    public void PlayUISound(string clipName)
    {
        // Once the container is cached, the bundle's load state is no longer checked.
        if (!uiAudioContainer && !AssetBundlesLoader.Instance.IsAssetBundleLoaded("audio"))
            return;

        if (!uiAudioContainer)
            uiAudioContainer = AssetBundlesLoader.Instance.GetBundleAssetByName<AudioDataBase>("audio", UI_AUDIO_CONTAINER);

        if (!string.IsNullOrEmpty(clipName))
        {
            var audioData = uiAudioContainer.GetAudioData(clipName);
            PlayUISound(audioData.GetSource(), audioData.volumeScale);
        }
    }

    public void PlaySceneSound(string audioContainerName, string clipName)
    {
        AssetBundleAudioClip audioAssetBundleData = GetAssetBundleAudioClip(audioContainerName, clipName);
        if(audioAssetBundleData != null)
            PlaySceneSound(audioAssetBundleData.GetSource(), audioAssetBundleData.volumeScale);
    }


    public AssetBundleAudioClip GetAssetBundleAudioClip(string audioContainerName, string clipName)
    {
        if (!AssetBundlesLoader.Instance.IsAssetBundleLoaded("audio"))
            return null;

        if (string.IsNullOrEmpty(audioContainerName) || string.IsNullOrEmpty(clipName))
            return null;

        AudioDataBase container;
        if (!audioContainers.TryGetValue(audioContainerName, out container))
        {
            container = AssetBundlesLoader.Instance.GetBundleAssetByName<AudioDataBase>("audio", audioContainerName);
            if(container)
                audioContainers.Add(audioContainerName, container);
        }
        if (!container)
            return null;
        AssetBundleAudioClip audioAssetBundleData = container.GetAudioData(clipName);
        // A clip name missing from the container is logged and returns null, like any other miss.
        if(audioAssetBundleData == null)
        {
            Debug.LogErrorFormat("Not Found audio file {0}", clipName);
            return null;
        }
        return audioAssetBundleData;
    }

    public void PlaySceneSound(AudioClip clip, float volumeScale = 1f)
    {
        // Outside the main scene, or with sound off, the scene source is disabled and the clip
        // goes to the UI source, which plays nothing while it too is disabled.
        if (sceneAudioSource.enabled)
            sceneAudioSource.PlayOneShot(clip, volumeScale);
        else
            PlayUISound(clip, volumeScale);
    }

    public void PlayUISound(AudioClip clip, float volumeScale = 1f)
    {
        if (uiAudioSource.enabled)
            uiAudioSource.PlayOneShot(clip, volumeScale);
    }
    #region switchers
    /// <summary>
    /// Switchs the music.
    /// </summary>
    /// <param name="value">If set to <c>true</c> value.</param>
    public void SwitchMusic(bool value, bool fromMatch3 = false)
    {
        // Acts only on a change; repeating the current value neither writes preferences nor
        // touches the players.
        if (m_musicOn != value)
        {
            m_musicOn = value;
            PlayerPrefs.SetInt("PlayerPrefs.MuteMusic", !m_musicOn ? 1 : 0);
            PlayerPrefs.Save();

            // With fromMatch3, the new flag is stored without updating the music source or mixer.
            if (!fromMatch3)
            {
                UpdateMusicPlayers();
            }
        }
    }

    /// <summary>
    /// Switchs the sound.
    /// </summary>
    /// <param name="value">If set to <c>true</c> value.</param>
    public void SwitchSound(bool value, bool fromMatch3 = false)
    {
        if (m_soundOn != value)
        {
            m_soundOn = value;
            PlayerPrefs.SetInt("PlayerPrefs.MuteSound", !m_soundOn ? 1 : 0);
            PlayerPrefs.Save();
            // The UI and scene sources follow the flag even with fromMatch3; only the ambient
            // players are skipped.
            UpdateUISource();
            UpdateSceneSource();

            if (!fromMatch3)
            {
                UpdateSoundSources();
            }
        }
    }

    /// <summary>
    /// Gets music switcher state.
    /// </summary>
    /// <returns><c>true</c>, if music on is was ised, <c>false</c> otherwise.</returns>
    public bool IsMusicOn()
    {
        return m_musicOn;
    }

    /// <summary>
    /// Gets sound switcher state.
    /// </summary>
    /// <returns><c>true</c>, if ui sounds on is was ised, <c>false</c> otherwise.</returns>
    public bool IsSoundOn()
    {
        return m_soundOn;
    }
    #endregion
    public AudioMixerGroup GetMixer(AudioMixerGroupType type)
    {
        switch (type)
        {
            case AudioMixerGroupType.SFX:
                return sfxMixer;
            case AudioMixerGroupType.Music:
                return musicMixer;
            default:
                // Any other group type yields null, which AudioMixerGroupSetter assigns to the
                // source's output as is.
                return null;
        }
    }

    public void PlayMusic()
    {
        // A source that is already playing is left alone, so repeated calls do not restart the
        // track.
        if (gameMusic.enabled && !gameMusic.isPlaying)
            gameMusic.Play();
    }

    private void StopMusic()
    {
        gameMusic.Stop();
    }

    private void UpdateMusicPlayers()
    {
        gameMusic.enabled = m_musicOn;
        // Through SetVolume, off maps to -80 dB and on maps to 0 dB.
        musicMixer.SetVolume(!m_musicOn ? 0f : 1f);

        if (m_musicOn)
        {
            PlayMusic();
        }
        else
        {
            StopMusic();
        }
    }

    private void UpdateUISource()
    {
        sfxMixer.SetVolume(!m_soundOn ? 0f : 1f);
        uiAudioSource.enabled = m_soundOn;
    }

    private void UpdateSceneSource()
    {
        // Scene sounds need both sound on and the main scene; otherwise PlaySceneSound falls back
        // to the UI source.
        sceneAudioSource.enabled = m_soundOn && m_scene;
    }

    private void UpdateSoundSources()
    {
        if (m_soundOn)
        {
            ambientPlayers.PlayAmbient();
        }
        else
        {
            ambientPlayers.StopAmbient();
        }
    }

    private void SceneManager_activeSceneChanged(string prevScene, string newScene)
    {
        // Match3Scene clears the main-scene flag and stops music, the main scene sets it and
        // reapplies the music flag, and any other scene leaves state unchanged.
        if ("Match3Scene".Equals(newScene))
        {
            m_scene = false;
            StopMusic();
            UpdateSceneSource();
        }
        if (SceneLoader.Instance.IsMainScene(newScene))
        {
            m_scene = true;
            UpdateMusicPlayers();
            UpdateSceneSource();
        }
    }
    #endregion
}
