/*
 * Collects the statistics of one match-3 level attempt: versions, outcome flags, move counts,
 * purchases, boosters, depositor state, tutorial and tournament values. It has no constructor.
 * Every collection is initialised inline, so a new instance never has a null dictionary or list,
 * and the scalar fields stay at their defaults until the caller sets them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Match3Engine;

public class TrackLevelData
{
    public int bundleVersion;
    public int levelVersion;

    public DateTime levelDate;
    public int levelId;
    public string key;

    public Match3Type type;
    public int typeId;
    public int levelAttemptsCount;
    public bool isABLevel;
    public string ABGroupName;
    public int ABVariant;

    public bool nearWin;
    public float finishRate;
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
    /// <summary>
    /// Keyed by currency id, as in the other Track classes.
    /// </summary>
    public Dictionary<int, int> currencyReceived = new Dictionary<int, int>();

    public List<CollectingTask> goals = new List<CollectingTask>();

    /// <summary>
    /// boosterBought and boosterUsed are kept apart so purchases and uses are counted separately
    /// per BoosterType.
    /// </summary>
    public Dictionary<BoosterType, int> boosterBought = new Dictionary<BoosterType, int>();
    public Dictionary<BoosterType, int> boosterUsed = new Dictionary<BoosterType, int>();

    public bool noobBoosterBought;
    public bool noobBoosterUsed;

    public int noobHelpCount;

    // Depositor
    public bool isDepositor;
    public bool newDepositor;
    public int depositsCount;

    public string mechanics_id;

    public bool isTutorial;

    public Dictionary<int, int> bombs = new Dictionary<int, int>();

    public int x_booster_count;
    public float x_booster_speed;
    public float x_booster_fill_count;

    public Dictionary<int, int> tilesRatio = new Dictionary<int, int>();

    // Tournament

    public int tournament_scores;
    public float gross;
}
