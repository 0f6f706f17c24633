/*
 * Loads a range of levels one at a time into the match-3 field and saves a screenshot of each.
 * SetBot stores the settings and starts the loop, and each level finishes before the next begins,
 * so loads never overlap.
 */
using System;
using System.Collections;
using Assets.Scripts.Core;
using Match3Engine;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class ScreenshotBot : MonoBehaviour
{
    private ScreenshotBotSettings settings;

    public void SetBot(ScreenshotBotSettings settings)
    {
        this.settings = settings;
        LevelLoadController.Match3Type = this.settings.match3Type;
        StartCoroutine(GetScreens());
    }

    /// <summary>
    /// Runs from minLevel up to but not including maxLevel, so the defaults 0 and 100 give levels 0
    /// to 99.
    /// </summary>
    private IEnumerator GetScreens()
    {
        for (int i = settings.minLevel; i < settings.maxLevel; i++)
        {
            yield return StartCoroutine(MakeScreenShot(i));
        }
    }

    private IEnumerator MakeScreenShot(int level)
    {
        // Reseeding before every level lets reruns with one seed reproduce the same boards; -1
        // keeps the current random state.
        if (settings.randomSeed > -1)
        {
            Random.InitState(settings.randomSeed);
        }

        yield return new WaitUntil((() => MonoSingleton<FieldCamera>.Instance.IsFieldShown));

        try
        {
            // Default mode keeps its level in the main progress data, while other modes store it
            // on the additional-level entry matching type and key.
            if (settings.match3Type == Match3Type.Default)
            {
                LevelLoadController.Match3Type = Match3Type.Default;
                MonoSingleton<StorageController>.Instance.data.progressData.Match3Level = level;
                LevelLoadController.LoadLevel(level);
            }
            else
            {
                LevelLoadController.Match3Type = settings.match3Type;
                LevelLoadController.LevelKey = settings.match3TypeKey;
                LevelLoadController.CurrentLevel = level;
                var additionalLevelData = MonoSingleton<StorageController>.Instance.Progress.additionalMatch3Levels.Find(x => x.type == settings.match3Type && x.key == settings.match3TypeKey);
                additionalLevelData.level = level;

                LevelLoadController.LoadLevel(level);
            }
        }
        catch (Exception)
        {
        }

        yield return new WaitForSeconds(10);

        // Levels past the end of the current balance group get no HUD update and no screenshot.
        if (level < LevelLoadController.CurrLevelBalanceGroup.levels.Length)
        {
            HUDController.SetLevelNum(level);
            HUDController.SetMovesCount(LevelLoadController.CurrLevelBalanceGroup.levels[level].steps);
            MonoSingleton<HUDController>.Instance.ShufflePopup.SetActive(false);
            // The level number fills the {0} slot of path, so "shot_{0}.png" becomes "shot_7.png"
            // for level 7.
            ScreenCapture.CaptureScreenshot(String.Format(settings.path, level));
        }
    }
}
