/*
 * Shows the lives status, either a full-lives message or an infinite-lives countdown refreshed
 * every second, with matching icons. While open it follows GameController's infinite-lives flag,
 * subscribing in OpenWindow and unsubscribing in CloseWindow. Send and ask actions close the
 * window before starting the matching Facebook flow.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UILivesPopup : UIPopupWindow
{
    private const string LIVES_FULL = "Hearts.TextFull";
    private const string LIVES_INFINITY = "Hearts.TextInfinity";
    
    public TMP_Text mainText;
    public Button buttonAsk;
    public Button buttonSend;
    public GameObject infinityIcon;
    public GameObject plusIcon;
    public UIUpdater timerUpdater;

    public override void OpenWindow()
    {
        base.OpenWindow();

        // Applies the current state first, since the event only reports later changes.
        OnInfinityLivesChanged(MonoSingleton<GameController>.Instance.IsInfiniteLives);
        MonoSingleton<GameController>.Instance.OnIsInfiniteLivesChange += OnInfinityLivesChanged;
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        MonoSingleton<GameController>.Instance.OnIsInfiniteLivesChange -= OnInfinityLivesChanged;
    }

    public void OnInfinityLivesChanged(bool isInfinityLives)
    {
        if (isInfinityLives)
        {
            // Stops any running updater so two timers never write the text at once.
            timerUpdater.StopUpdater();
            // The localized format is read once and reused by every tick.
            string mainTextFormat = Language.Get(LIVES_INFINITY, "Facebook");
            mainText.text = string.Format(mainTextFormat, GetInfinityLivesTimeLeftString());
            timerUpdater.StartUpdater(delegate()
            {
                mainText.text = string.Format(mainTextFormat, GetInfinityLivesTimeLeftString());
            }, 1f);
        }
        else
        {
            timerUpdater.StopUpdater();
            mainText.text = Language.Get(LIVES_FULL, "Facebook");
        }

        infinityIcon.SetActive(isInfinityLives);
        plusIcon.SetActive(!isInfinityLives);
    }
    
    public virtual void SendLives()
    {
        CloseWindow();
        FacebookActions.TryOpenSendLives();
    }

    public virtual void AskForLives()
    {
        CloseWindow();
        FacebookActions.TryOpenAskLives();
    }

    private string GetInfinityLivesTimeLeftString()
    {
        int seconds = MonoSingleton<GameController>.Instance.GetInfinityLivesTimeLeft();
        return GetTimeFormat(seconds);
    }
    
    /// <summary>
    /// Hours are shown only when non-zero, for example 3725 seconds gives "01:02:05" and 125 gives
    /// "02:05". Days count as hours, so 90000 seconds shows "25:00:00".
    /// </summary>
    private string GetTimeFormat(int seconds)
    {
        TimeSpan time = new TimeSpan(0, 0, seconds);
        if ((int)time.TotalHours == 0)
        {
            return string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
        }
        return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
    }
}
