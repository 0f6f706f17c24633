/*
 * Runs the in-level settings panel. On enable it syncs the sound, music and parallax toggles with
 * the stored settings and applies them again. The close-level button starts a single pause
 * coroutine. That coroutine locks input, waits until the board may finish, hides the board and
 * pauses the session. It then quits outright if no move was made, and otherwise asks the core task
 * logic to quit.
 */
using System.Collections;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Cutscene;

public class UIMatch3SettingsPanel : MonoBehaviour
{
    #region PUBLIC VARIABLES

    public Toggle MuteSoundButton;

    public Toggle MuteMusicButton;

    public Toggle MuteParallaxButton;

    #endregion


    #region PRIVATE VARIABLES
    private bool isPaused;
    private UIQuitMatch3Window window;
    #endregion


    #region MONO BEHAVIOUR METHODS
    void OnEnable()
    {
        // Clears any pause left over from an earlier enable, so the close button works again.
        isPaused = false;

        // Without an AudioManager the toggles keep their current state and nothing is applied.
        if (!MonoSingleton<AudioManager>.HasInstance)
        {
            return;
        }
        MuteSoundButton.isOn = MonoSingleton<AudioManager>.Instance.IsSoundOn();
        MuteMusicButton.isOn = MonoSingleton<AudioManager>.Instance.IsMusicOn();

        MuteParallaxButton.isOn = MonoSingleton<GameController>.Instance.GameSettings.parallaxSettings.IsUserParallaxEnabled;
        MuteParallaxButton.gameObject.SetActive(MonoSingleton<GameController>.Instance.GameSettings.parallaxSettings.IsParallaxEnabled);

        // Applies the read values again so AudioAssistant matches AudioManager.
        OnButtonMuteEffectAudioClick(MuteSoundButton.isOn);
        OnButtonMuteMusicClick(MuteMusicButton.isOn);
        OnButtonMuteParallaxClick(MuteParallaxButton.isOn);
    }
    #endregion


    #region UTILITY METHODS
    public void OnButtonCloseMatch3Click()
    {
        // Ignored while an action is running or while hints are off.
        if (ActionManager.HasInstance && ActionManager.Instance.IsRunning)
        {
            return;
        }

        if (!SessionAssistant.main.showHint)
            return;

        // isPaused keeps a second Pause coroutine from starting while one is already running.
        if (window == null)
        {
            if (!isPaused)
            {
                isPaused = true;
                StartCoroutine(Pause());
            }
        }
        else if (!isPaused && !window.IsWindowCompletelyOpen())
        {
            isPaused = true;
            StartCoroutine(Pause());
        }

    }

    IEnumerator Pause()
    {
        ControlAssistant.LockInput();

        // Input stays locked until the session reports it can finish.
        yield return Utils.WaitFor(SessionAssistant.main.CanIFinish, 0.5f);

        // A level completed during the wait ends the coroutine before the board is hidden.
        if (SessionAssistant.logic.IsComplete)
        {
            yield break;
        }

        yield return FieldCamera.Instance.HideFieldRoutine(1f);

        ControlAssistant.UnlockInput();

        SessionAssistant.main.PauseSession();
        // If no move was made, the level quits directly and the quit event is not sent.
        if (!SessionAssistant.logic.IsFirstMoveMaked)
        {
            GameController.Instance.QuitMatch3Level();
            yield break;
        }
        EventManager.Notify<ICoreTaskLogic>(x => x.QuitLevel());
        isPaused = false;
    }

    public void OnButtonMuteEffectAudioClick(bool value)
    {
        MonoSingleton<AudioManager>.Instance.SwitchSound(value);
        AudioAssistant.SwitchSound(value);
    }

    public void OnButtonMuteMusicClick(bool value)
    {
        MonoSingleton<AudioManager>.Instance.SwitchMusic(value);
        AudioAssistant.SwitchMusic(value);
    }

    public void OnButtonMuteParallaxClick(bool value)
    {
        MonoSingleton<GameController>.Instance.GameSettings.parallaxSettings.IsUserParallaxEnabled = value;
    }
    #endregion
}
