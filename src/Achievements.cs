/*
 * Awards platform achievements from gameplay progress held in StorageController's Progress.
 * Completed levels build a no-fail streak and losing a life resets it. Booster use and unlocks map
 * to fixed achievement ids. Every report goes through TryReportAchievement, which skips ids
 * already in the stored completed list. Init subscribes LoseLife to GameController's OnLoseLife,
 * so GameController's instance must be reachable when this singleton initialises.
 */
using UnityEngine;
using Assets.Scripts.Core;
using System;

public class Achievements : MonoSingleton<Achievements>
{
    protected override void Init()
    {
        MonoSingleton<GameController>.Instance.OnLoseLife += LoseLife;
    }

    public void LevelComleted(int level)
    {
        // Completing the same level as the last completed one changes nothing, so replays neither
        // extend the streak nor report again.
        if (MonoSingleton<StorageController>.Instance.Progress.LastLevelCompleted != level)
        {
            if(level == 20)
            {
                TryReportAchievement(SocialServices.AchievementIds.CompleteTutorial);
            }

            MonoSingleton<StorageController>.Instance.Progress.LastLevelCompleted = level;
            MonoSingleton<StorageController>.Instance.Progress.LevelsInRowWithOutFail++;

            // Only exact counts match: a streak going from 4 to 5 reports the five-level
            // achievement, while counts 6 through 9 report nothing.
            switch (MonoSingleton<StorageController>.Instance.Progress.LevelsInRowWithOutFail)
            {
                case 3:
                    TryReportAchievement(SocialServices.AchievementIds.Complete3LevelWithOutFail);
                    break;
                case 5:
                    TryReportAchievement(SocialServices.AchievementIds.Complete5LevelWithOutFail);
                    break;
                case 10:
                    TryReportAchievement(SocialServices.AchievementIds.Complete10LevelWithOutFail);
                    break;
                case 15:
                    TryReportAchievement(SocialServices.AchievementIds.Complete15LevelWithOutFail);
                    break;
            }
        }
    }

    public void TryReportAchievement(SocialServices.AchievementIds id)
    {
        // Only the stored completed list is checked here, and this method does not add the id to
        // it.
        if (!MonoSingleton<StorageController>.Instance.Progress.CompletedAchievements.Exists(x => x.id == id))
        {
            SocialServices.CompleteAchievement(id);
        }
    }

    public void LoseLife()
    {
        MonoSingleton<StorageController>.Instance.Progress.LevelsInRowWithOutFail = 0;
    }

    public void TrackUseBooster(BoosterType type)
    {
        if(BoostFueIsCompleted(type))
        {
            TryReportAchievement(SocialServices.AchievementIds.UseAnyPowerOutsideTutorial);
        }
    }

    bool BoostFueIsCompleted(BoosterType type)
    {
        // The first use of a booster type only sets its counter to 1 and returns false. From the
        // second use on it returns true, so the achievement is reported then.
        if (MonoSingleton<StorageController>.Instance.Progress.BoostsUsedCounter[(int)type] == 0)
        {
            MonoSingleton<StorageController>.Instance.Progress.BoostsUsedCounter[(int)type] = 1;
            return false;
        }
        else
        {
            return true;
        }
    }

    public void BoosterUnlocked(BoosterType type)
    {
        switch (type)
        {
            case BoosterType.Bomb:
                TryReportAchievement(SocialServices.AchievementIds.UnlockBooster2);
                break;
            case BoosterType.TwoBombs:
                TryReportAchievement(SocialServices.AchievementIds.UnlockBooster5);
                break;
            case BoosterType.Dynamite:
                TryReportAchievement(SocialServices.AchievementIds.UnlockBooster3);
                break;
            case BoosterType.Hammer:
                TryReportAchievement(SocialServices.AchievementIds.UnlockBooster1);
                break;
            case BoosterType.Lightning:
                TryReportAchievement(SocialServices.AchievementIds.UnlockBooster0);
                break;
            case BoosterType.Warhead:
                TryReportAchievement(SocialServices.AchievementIds.UnlockBooster4);
                break;
            // This combined type reports two ids, and one of them is shared with Lightning. Types
            // not listed in this switch report nothing.
            case BoosterType.DynamiteAndLightning:
                TryReportAchievement(SocialServices.AchievementIds.UnlockBooster0);
                TryReportAchievement(SocialServices.AchievementIds.UnlockBooster6);
                break;
        }
    }
}
