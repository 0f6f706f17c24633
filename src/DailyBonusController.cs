/*
 * Decides once per calendar day whether the daily bonus is due and walks the player through a
 * circle of reward days. RefreshBonusSystem gates on match-3 level, takes time from the game
 * server (or from the device clock in test builds), and counts whole days since lastTime. When a
 * day has passed and the time is reliable, it either restarts the circle or offers the next
 * reward. Day 0 plays an intro cutscene; any other day opens the popup. ApplyReward then commits
 * the claim by advancing day and moving lastTime to today's start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyBonusController : MonoSingleton<DailyBonusController>
{
    //day of daily bonus
    public int day;

    /// <summary>
    /// Unix seconds. A value of 0 means unset, and RefreshBonusSystem then fills it with the
    /// current time. After a claim it holds the day start saved in m_newTime.
    /// </summary>
    [ContextMenuItem("DebugLogLastTime", nameof(DebugLogLastTime))]
    [ContextMenuItem("Skip 24 Hours", nameof(DebugSkip24Hours))]
    public int lastTime;
    /// <summary>
    /// The popup's index is appended once per claimed reward; RestartCircle clears the list.
    /// </summary>
    public List<int> index = new List<int>();

    /// <summary>
    /// null means nothing is pending today, false means a reward is offered but not yet claimed,
    /// and true means it was claimed.
    /// </summary>
    public bool? Received { get; protected set; }
    //amount of days since lastTime
    public int Days { get; protected set; }

    /// <summary>
    /// Raised after a successful ApplyReward.
    /// </summary>
    public Action onBonusReceived;

    private DailyBonusSettings m_settings;
    /// <summary>
    /// Start of the current day as computed by the last RefreshBonusSystem call; 0 until that
    /// method runs past the level gate.
    /// </summary>
    private int m_newTime = 0;
    private UIDailyBonusPopup m_popup;

    /// <summary>
    /// Lazily loads the settings asset on first access.
    /// </summary>
    public DailyBonusSettings Settings
    {
        get
        {
            if (!m_settings)
            {
                m_settings = LoadBonusSettings();
            }
            return m_settings;
        }
    }

    private UIDailyBonusPopup Popup
    {
        get
        {
            if (!m_popup)
            {
                m_popup = MonoSingleton<UIMainController>.Instance.GetWindow <UIDailyBonusPopup>("DailyBonusPopup");
            }
            return m_popup;
        }
    }

    /// <summary>
    /// Loads the settings eagerly because CheckServer and the circle check read m_settings directly
    /// rather than through Settings.
    /// </summary>
    protected override void Init()
    {
        if (!m_settings)
        {
            m_settings = LoadBonusSettings();
        }
        base.Init();
    }

    [ContextMenu("RefreshBonusSystem")]
    public bool RefreshBonusSystem()
    {
        int level = MonoSingleton<GameController>.Instance.GetMatch3Level();
        // Below the minimum level the method returns false without touching any state.
        if (level < Settings.minimalLevel)
        {
            return false;
        }

        int serverTime;
        bool serverReliable = CheckServer(out serverTime);

        // The local UTC offset is added before taking .Date, so the day boundary is local.
        // Example: at UTC+3, 22:30 UTC becomes 01:30 the next day, and .Date yields that next day
        // at 00:00.
        TimeSpan offset = DateTime.Now - DateTime.UtcNow;
        int fixedTime = IsLocalSystemActivated() ? DateTimeUtils.GetCurrentTime() : serverTime;
        
        var fixedDateTime = DateTimeUtils.UnixTimeToDateTime(fixedTime).Add(offset).Date;
        m_newTime = DateTimeUtils.DateTimeToUnixTime(fixedDateTime);

        if (lastTime == 0)
        {
            lastTime = fixedTime;
        }

        //time difference
        Days = (fixedDateTime - DateTimeUtils.UnixTimeToDateTime(lastTime).Date).Days;

        // State changes only with reliable time. Example with circleSize 7: day 8 restarts to 1,
        // and day 3 with Days 2 also restarts because a day was skipped. Day 3 with Days 1 simply
        // continues. Days of 0 or less clears Received. The return value reports only server
        // reliability, not whether a bonus was offered.
        if (serverReliable)
        {
            if (Days > 0)
            {
                if (day > m_settings.circleSize || (Days != 1 && day != 0))
                {
                    RestartCircle();
                }
                ReceiveBonus();
            }
            else
            {
                Received = null;
            }
        }
        return serverReliable;
    }

    /// <summary>
    /// Day 0 means the circle has never started, so the intro cutscene runs instead of the popup.
    /// If the cutscene fails to start, Received stays unchanged.
    /// </summary>
    private void ReceiveBonus()
    {
        if (day == 0)
        {
            TryShowCutscene();
            return;
        }

        Received = false;
        ShowPopup();
    }

    [ContextMenu("ShowPopup")]
    public void ShowPopup()
    {
        // Opens only a fully closed window, so repeated calls do not queue duplicates.
        if (Popup.IsWindowCompletelyClosed())
        {
            Popup.OpenWindowInQueue();
        }
    }

    [ContextMenu("ApplyReward")]
    public void ApplyReward()
    {
        // Runs only while a reward is pending, so a second call is a no-op. Popup.index is
        // recorded before day advances.
        if (Received == false)
        {
            DTODailyBonus dailyData = new DTODailyBonus(day);
            MonoSingleton<AnalyticsController>.Instance.Call<IEnterHandler>(x => x.DailyBonus(dailyData));

            index.Add(Popup.index);
            day += 1;
            lastTime = m_newTime;
            Received = true;

            EventHelper.SafeCall(onBonusReceived);
        }
    }

    public void RestartCircle()
    {
        // Restarts at 1 rather than 0, so the intro cutscene is not replayed.
        day = 1;
        index = new List<int>();
    }

    protected bool CheckServer(out int serverTime)
    {
        var timerResult = GameServer.Instance.GetServerTime();

        // serverTime is written even when the status is unreliable. A missing m_settings also
        // counts as unreliable.
        serverTime = timerResult.value;
        if (timerResult.status != GameServerTimerStatus.Reliable || m_settings == null)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.LogFormat("GameServerTimerStatus: {0}", timerResult.status);
            }
            return false;
        }

        return true;
    }

    private bool TryShowCutscene()
    {
        if (MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.ReadFromScriptableObject(Settings.cutsceneName,
            new Assets.Scripts.Quests.Quest()))
        {
            // Only a started cutscene sets day 1 and a pending reward for day 1 on the popup; this
            // method does not open the popup itself.
            if (MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.DoStart())
            {
                day = 1;
                Received = false;
                Popup.rewardDay = day;
                return true;
            }
        }

        return false;
    }

    public DailyBonusSettings LoadBonusSettings()
    {
        return MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsAsset<DailyBonusSettings>("settings", null,
            "DailyBonusSettings", "asset");
    }

    protected bool IsLocalSystemActivated()
    {
        // Requires both a test build and the settings flag. The device clock then replaces server
        // time, but RefreshBonusSystem still needs a reliable server status to act.
        return (ResourceManager.GetGameSettings().IsTest && Settings.activateLocalBonusSystem);
    }

    [ContextMenu("DebugLogTime")]
    void DebugLogTime()
    {
        var timerResult = GameServer.Instance.GetServerTime();
        Debug.LogFormat("Server to local - {0}\n Server - {1}\nLocal - {2}",
            DateTimeUtils.UnixTimeToDateTime(timerResult.value).ToLocalTime(),
            DateTimeUtils.UnixTimeToDateTime(timerResult.value),
            DateTimeUtils.UnixTimeToDateTime(DateTimeUtils.GetCurrentTime()));

        Debug.LogFormat("Server to local - {0}\n Server - {1}\nLocal - {2}",
           timerResult.value + (DateTime.Now - DateTime.UtcNow).TotalSeconds, timerResult.value, DateTimeUtils.GetCurrentTime());
    }

    void DebugLogLastTime()
    {
        Debug.LogFormat("Unix - {0}\nLocal - {1}",
               DateTimeUtils.UnixTimeToDateTime(lastTime),
               DateTimeUtils.UnixTimeToDateTime(lastTime).ToLocalTime());
    }

    void DebugSkip24Hours()
    {
        // Moves lastTime back 86400 seconds (one day), so the next refresh counts one more day.
        lastTime -= 86400;
    }
}
