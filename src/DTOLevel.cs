/*
 * Holds the results of one match-3 level attempt as public fields filled by the caller, with the
 * booster maps and other maps created empty. Two helpers read the data back. BoostUsage returns a
 * booster's use count. GetLevelCompletedType turns completed, exit, movesAdded, boosterUsed and
 * streakStep into a code from 1 to 4.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class DTOLevel
{
    public int bundleVersion;
    public int levelVersion;
    public DateTime levelDate;
    public int levelId;
    public string key;
    public Match3Engine.Match3Type type;
    public int typeId;
    public Dictionary<int, int> currencyReceived = new Dictionary<int, int>();

    // for ab lvl
    public int levelAttemptsCount;
    public bool isABLevel;
    public string ABGroupName;
    public int ABVariant;
    public List<CollectingTask> goals = new List<CollectingTask>();
    public bool nearWin;
    public float finishRate;

    public Dictionary<BoosterType, int> boosterBought = new Dictionary<BoosterType, int>();
    public Dictionary<BoosterType, int> boosterUnlimitedUsed = new Dictionary<BoosterType, int>();
    public Dictionary<BoosterType, int> boosterUsed = new Dictionary<BoosterType, int>();

    public bool failed;
    public bool exit;
    public bool completed;
    public int movesTotal;
    public int movesSpent;
    public int movesAdded;
    public int stepPurchases;
    public int lizzardPurchases;
    public int duration;
    public int countinuePlayCount;
    public int coinsSpent;
    public int goldValue;
    public int levelDifficulty;
    public bool noobBoosterBought;
    public bool noobBoosterUsed;
    public int noobHelpCount;
    public bool isDepositor;
    public bool newDepositor;
    public int depositsCount;

    public Dictionary<int, int> bombs = new Dictionary<int, int>();
    public Dictionary<int, int> tilesRatio = new Dictionary<int, int>();
    public string mechanics_id;
    public bool isTutorial;
    public int x_booster_count;
    public float x_booster_speed;
    public float x_booster_fill_count;
    public float gross;
    public int tournament_scores;
    public int? streakStep;
    public int? additionalEventProgress2;
    public int unlimitedLives;

    public DTOLevel()
    {
    }

    /// <summary>
    /// Returns 0 for a booster with no entry instead of throwing on the missing key.
    /// </summary>
    public int BoostUsage(BoosterType boosterType)
    {
        return this.boosterUsed.ContainsKey(boosterType) ? this.boosterUsed[boosterType] : 0;
    }

    /// <summary>
    /// Completed takes precedence: a completed level gives 1 or 2 whatever exit says, and failed is
    /// never read.
    /// </summary>
    public int GetLevelCompletedType()
    {
        if (completed)
        {
            bool wasUsed = boosterUsed.Values.Any(x => x > 0);
            // && binds tighter than ||, and a null streakStep counts as no increase. For example,
            // completed with movesAdded 0, every boosterUsed value 0 and streakStep null gives 2,
            // while movesAdded 3 gives 1.
            bool wasIncrease = movesAdded > 0 || wasUsed || streakStep.HasValue && streakStep > 0;
            if (wasIncrease)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }

        // When the level is not completed, the result is 4 if exit is set and 3 otherwise.
        return exit ? 4 : 3;
    }
}
