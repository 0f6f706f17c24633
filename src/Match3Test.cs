/*
 * Automates match-3 play. On init it can force a configured level number. Each time the main scene
 * loads it tries to start a match-3 level, retrying every update while a UI window is open. Inside
 * a level, each update fires the powerups already on the field (rainbows first, bombs only when no
 * rainbow is found), keeps moves from running out and seeds one to three random powerups. DoNext
 * returns to the main scene only from inside a level.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using Match3Engine;
using Match3Engine.Extension;
using System.Collections.Generic;

public class Match3Test : BaseTest
{
    public AdditionalMatch3Data initialData;
    
    protected bool m_TryStartLevel;
    protected bool m_InLevel;
    protected List<Chip> m_PoverUps = new List<Chip>();

    protected override void OnInit()
    {
        base.OnInit();

        // A level of zero or less leaves progress untouched. The default type writes the level to
        // saved progress; other types write it to the keyed additional data, which is skipped when
        // the key has no data.
        if (initialData.level > 0)
        {
            if (initialData.type == Match3Type.Default)
            {
                MonoSingleton<StorageController>.Instance.Progress.Match3Level = initialData.level;
            }
            else
            {
                AdditionalMatch3Data data = MonoSingleton<GameController>.Instance.GetMatch3Data(initialData.key);
                if (data != null)
                {
                    data.level = initialData.level;
                }
            }
        }

        GameController.OnSceneLoaded += OnSceneLoaded;

        // If the main scene is already loaded, the load event has already fired, so the handler is
        // called directly.
        if (MonoSingleton<SceneLoader>.HasInstance && MonoSingleton<SceneLoader>.Instance.IsMainScene())
        {
            OnSceneLoaded(MonoSingleton<SceneLoader>.Instance.MainSceneSettings.sceneName);
        }
    }

    protected void OnSceneLoaded(string sceneName)
    {
        if (!m_IsReady) { return; }

        if (MonoSingleton<SceneLoader>.Instance.IsMainScene(sceneName))
        {
            m_InLevel = false;

            // While an action queue runs, the start is deferred until the queue finishes.
            if (MonoSingleton<ActionManager>.Instance.IsRunning)
            {
                ActionManager.AddOnFinishCallback(StartMatch3);
            }
            else
            {
                StartMatch3();
            }
        }
        else
        {
            m_InLevel = true;
        }
    }

    protected void StartMatch3()
    {
        UIBaseWindow window = MonoSingleton<UIMainController>.Instance.GetLastWindow();

        // Starts only when no window is open; otherwise m_TryStartLevel makes OnUpdate call this
        // again each frame until the windows are gone.
        if (window == null)
        {
            m_TryStartLevel = false;
            LevelLoadController.Match3Type = initialData.type;
            LevelLoadController.LevelKey = initialData.key;
            LevelLoadController.CurrentLevel = MonoSingleton<GameController>.Instance.GetMatch3Level(LevelLoadController.LevelKey, LevelLoadController.Match3Type);

            MonoSingleton<SceneLoader>.Instance.TryStartMatch3();

            m_CurrentTime = 0;
        }
        else
        {
            m_TryStartLevel = true;
        }
    }

    protected override void DoNext()
    {
        if (!m_InLevel) { return; }
        
        base.DoNext();

        MonoSingleton<SceneLoader>.Instance.LoadMainScene();
    }

    /// <summary>
    /// Presses past whichever window blocks play: continue on level complete, tap on the task
    /// panel, or skip the ending of the match-3 window when a HUD exists.
    /// </summary>
    protected override void SoftCloseInMatch3Window(UIBaseWindow window)
    {
        if (window is UILevelCompleteWindow)
        {
            UILevelCompleteWindow levelComplete = window as UILevelCompleteWindow;
            levelComplete.ButtonContinueAction();
        }

        if (window is UITaskPanelWindow)
        {
            UITaskPanelWindow taskPanel = window as UITaskPanelWindow;
            taskPanel.OnTapAction();
        }

        if (window is UIMatch3Window && MonoSingleton<HUDController>.HasInstance)
        {
            MonoSingleton<HUDController>.Instance.OnSkipEndButtonClick();
        }
    }
    
    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (m_TryStartLevel)
        {
            StartMatch3();
        }

        // Everything below runs only inside a level and only while the field is idle: input
        // unlocked, matching and waiting allowed, field shown.
        if (!m_InLevel) { return; }

        SessionAssistant session = SessionAssistant.main;
        if (session == null) { return; }

        if (ControlAssistant.IsInputLocked) { return; }
        if (!session.CanIMatch()) { return; }
        if (!session.CanIWait()) { return; }
        if (!session.IsFieldShown()) { return; }
        // At one or fewer moves the count goes back to 10, before the completion check, so a level
        // never ends for lack of moves.
        if (SessionAssistant.MovesCount <= 1) { SessionAssistant.MovesCount = 10; }
        if (SessionAssistant.logic.IsComplete) { return; }

        if (FieldExtension.PowerupsOnField(FieldAssistant.main))
        {
            m_PoverUps.Clear();
            FieldExtension.SetRainbowsForActivate(FieldAssistant.main, ref m_PoverUps);

            if (m_PoverUps.Count <= 0)
            {
                FieldExtension.SetBombsForActivate(FieldAssistant.main, ref m_PoverUps);
            }
        }

        for (int i = 0; i < m_PoverUps.Count; i++)
        {
            if (m_PoverUps[i] != null)
            {
                SessionAssistant.EventCount++;

                Chip nextChip = m_PoverUps[i];
                Slot nextSlot = FieldAssistant.main.GetRandomSlotToReplaceChip(true, null, false, false);
                nextChip.prevSlot = FieldAssistant.main.allSlotsForChip.Find((x) => x.slot == nextSlot);
                nextChip.LockDestroy = false;
                nextChip.DestroyChip();
            }

            // Once a destruction makes the session busy, one move is spent and the rest of the
            // list is left for a later update.
            if (!session.CanIWait())
            {
                SessionAssistant.MovesCount--;
                return;
            }
        }

        // The bound Random.Range(1, 4) is redrawn on every check, so the loop runs one to three
        // times, each call passing a random value from 1 to 3.
        for (int i = 0; i < UnityEngine.Random.Range(1, 4); i++)
        {
            FieldAssistant.main.ReplaceRandomChipToPowerup(UnityEngine.Random.Range(1, 4));
        }
    }
}
