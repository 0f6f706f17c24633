/*
 * Gathers per-level match-3 analytics and hands them to the AnalyticsController's level handlers.
 * During a level, counters for moves, boosters, deals, bombs, the energy bottle, rewards and
 * deposits are filled by EventManager callbacks and by direct public calls. StartMatch3 records
 * level metadata and tile probabilities, then SetTrackData copies every value into the single
 * reused trackData object that is sent with each event. EndMatch3 works out duration and attempts,
 * sends the completion events, may save referral progress, and then ResetValues zeroes the
 * counters for the next level. A GameController soft reset also runs ResetValues, after refreshing
 * the purchase history and depositor state.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using EventManager = Match3Engine.Core.EventSystem.EventManager;
using Match3Engine.Explosions;
using Match3Level;
using RALSARIO.Referrals;

public class Match3AnalyiticsController : MonoSingleton<Match3AnalyiticsController>, IBottleHandler,
                                          IBoosterHandler, ILizzardRunAwayHandler, IMovesHandler, INoobHelpHandler,
                                          IBombDestroyHandler, IUnlimitedBoosterHandler
{
    /// <summary>
    /// One DTOLevel instance that is reused: SetTrackData overwrites its fields before each event,
    /// so handlers that keep it see later changes.
    /// </summary>
    public DTOLevel trackData = new DTOLevel();

    public int bundleVersion;
    public int levelVersion;
    /// <summary>
    /// Integer-encoded date that levelDateTime and SetTrackData convert with
    /// DateTimeUtils.ParseIntDate.
    /// </summary>
    public int levelDate;
    public bool isABLevel;
    public string abGroupName;
    public int abGroupVariant;

    public Match3Type match3Type;
    public string match3Key;
    public int levelId;
    public int typeId;
    public int levelAttemptsCount;
    public int levelDifficulty;

    public int stepPurchasesCount;
    public int lizzardPurchasesCount;
    public int totalMovesCount;
    public int spentMovesCount;
    public int addedMovesCount;

    /// <summary>
    /// Booster counters keyed by type. SetEmptyBoosters seeds four types with zero, and the update
    /// methods add any other type when it first appears.
    /// </summary>
    public Dictionary<BoosterType, int> boosterUsed = new Dictionary<BoosterType, int>();
    public Dictionary<BoosterType, int> boosterUnlimitedUsed = new Dictionary<BoosterType, int>();
    public Dictionary<BoosterType, int> boosterBought = new Dictionary<BoosterType, int>();
    /// <summary>
    /// Bomb explosions counted by radius; only the keys 0 to 3 are seeded.
    /// </summary>
    public Dictionary<int, int> bombs = new Dictionary<int, int>();

    public int coinsSpent;
    public int coinsCouldSpend;
    public int noobHelpCount;
    public bool noobHelpUsed;
    public bool noobHelpBought;

    public bool isTutorial;
    /// <summary>
    /// Whether the player was already a depositor when tracking began. SetTrackData compares it
    /// with the current state to detect a first deposit.
    /// </summary>
    public bool depositorStateOnStart;

    public IAPHistory iapHistory;
    public BoostersSettings boosterSettings;
    public GameSettings gameSettings;

    public Dictionary<int, int> tilesRatio = new Dictionary<int, int>();

    public Dictionary<int, int> currencyReceived = new Dictionary<int, int>();

    //X-booster
    public int xBoosterCount;
    public float xBoosterSpeed;
    public float xBoosterFillAmount;

    /// <summary>
    /// Values from DateTimeUtils.GetCurrentTime. Duration is their difference, in whatever unit
    /// that call returns.
    /// </summary>
    public int startTime;
    public int endTime;
    public int duration;

    public bool completed;

    //Matchidoor
    public int tournamentScores;

    //Spinning wheel 2
    public int? streakStep;
    /// <summary>
    /// Nullable so that "not set" can be sent as null. ResetValues sets it back to null, and no
    /// method in this class assigns a value.
    /// </summary>
    public int? additionalEventProgress2;

    //Free Lives
    public int unlimitedLives;

    #region Properties

    public System.DateTime levelDateTime
    {
        get { return DateTimeUtils.ParseIntDate(levelDate); }
    }

    public const string PATH_TO_TUTORIAL_SETTINGS = "TutorialSettings";

    public TutorialStepIdSettings TutorialStepSettings
    {
        get { return ResourceManager.GetResource<TutorialStepIdSettings>(PATH_TO_TUTORIAL_SETTINGS); }
    }

    #endregion

    #region Mono

    /// <summary>
    /// Caches the storage and game singletons, seeds every counter dictionary, and subscribes to
    /// soft resets and to EventManager. EventManager routes the handler interfaces this class
    /// implements to it.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        iapHistory = StorageController.Instance.IAPHistory;
        boosterSettings = GameController.Instance.BoostersSettings;
        gameSettings = GameController.Instance.GameSettings;

        SetEmptyBoosters(boosterUsed);
        SetEmptyBoosters(boosterUnlimitedUsed);
        SetEmptyBoosters(boosterBought);
        SetEmptyTilesRatio(tilesRatio);
        SetEmptyCurrencies(currencyReceived);
        SetEmptyBombs(bombs);

        InitDepositors();

        GameController.Instance.OnSoftReset += SoftReset;
        EventManager.AddHandler(this);
    }

    protected void OnDisable()
    {
        // Only unsubscribes while a GameController instance still exists. OnDestroy removes the
        // EventManager registration separately.
        if (GameController.HasInstance)
            GameController.Instance.OnSoftReset -= SoftReset;
    }

    protected override void OnDestroy()
    {
        EventManager.RemoveHandler(this);
        base.OnDestroy();
    }

    #endregion

    #region Vars reset

    /// <summary>
    /// Clears the dictionary in place, so any other holder of the same instance, such as trackData,
    /// also sees the cleared values.
    /// </summary>
    public void SetEmptyBoosters(Dictionary<BoosterType, int> boosters)
    {
        boosters.Clear();
        boosters.Add(BoosterType.TwoBombs, 0);
        boosters.Add(BoosterType.Lightning, 0);
        boosters.Add(BoosterType.DynamiteAndLightning, 0);
        boosters.Add(BoosterType.Hammer, 0);
    }

    /// <summary>
    /// Seeds fixed tile keys with zero. StartMatch3 later clears this dictionary and refills it
    /// from the level's fruit data.
    /// </summary>
    public void SetEmptyTilesRatio(Dictionary<int, int> tilesRatio)
    {
        tilesRatio.Clear();
        tilesRatio.Add(0, 0);
        tilesRatio.Add(1, 0);
        tilesRatio.Add(2, 0);
        tilesRatio.Add(3, 0);
        tilesRatio.Add(4, 0);
        tilesRatio.Add(5, 0);
        tilesRatio.Add(10, 0);
    }

    public void SetEmptyBombs(Dictionary<int, int> bombs)
    {
        bombs.Clear();
        bombs.Add(0, 0);
        bombs.Add(1, 0);
        bombs.Add(2, 0);
        bombs.Add(3, 0);
    }

    /// <summary>
    /// Keys come from the player's current currency progress, so the seeded set follows whatever
    /// currencies storage holds at reset time.
    /// </summary>
    public void SetEmptyCurrencies(Dictionary<int, int> currencies)
    {
        currencies.Clear();
        foreach (var soft in StorageController.Instance.Progress.Currency.Keys)
        {
            currencies.Add(soft, 0);
        }
    }

    /// <summary>
    /// Refreshes the purchase history before InitDepositors, so the depositor baseline is taken
    /// from the current history.
    /// </summary>
    protected void SoftReset()
    {
        iapHistory = StorageController.Instance.IAPHistory;
        InitDepositors();
        ResetValues();
    }

    protected void InitDepositors()
    {
        depositorStateOnStart = iapHistory != null && iapHistory.IsDepositor();
    }

    /// <summary>
    /// Zeroes the per-level state, including the deposit totals stored on the shared IAPHistory
    /// object. Level metadata, levelAttemptsCount, duration, xBoosterFillAmount and the AB fields
    /// are left as they are.
    /// </summary>
    public void ResetValues()
    {
        iapHistory = StorageController.Instance.IAPHistory;

        completed = false;

        streakStep = null;
        additionalEventProgress2 = null;

        tournamentScores = 0;

        stepPurchasesCount = 0;
        lizzardPurchasesCount = 0;
        totalMovesCount = 0;
        spentMovesCount = 0;
        addedMovesCount = 0;
        isTutorial = false;

        if (iapHistory != null)
        {
            iapHistory.Gross = 0;
            iapHistory.DepositsOnLvl = 0;
            iapHistory.DepositsBeforeLevel = 0;
        }

        SetEmptyBoosters(boosterUsed);
        SetEmptyBoosters(boosterUnlimitedUsed);
        SetEmptyBoosters(boosterBought);
        SetEmptyCurrencies(currencyReceived);
        SetEmptyTilesRatio(tilesRatio);
        SetEmptyBombs(bombs);
        coinsSpent = 0;
        coinsCouldSpend = 0;

        noobHelpCount = 0;
        noobHelpBought = false;
        noobHelpUsed = false;

        startTime = 0;
        endTime = 0;

        xBoosterCount = 0;
        xBoosterSpeed = 0;

        unlimitedLives = 0;

        // Empties tilesRatio after SetEmptyTilesRatio seeded it, so it stays empty until
        // StartMatch3 fills it again.
        tilesRatio.Clear();
    }

    #endregion

    #region Tutorial

    public void OnTutorialStarted()
    {
        isTutorial = true;
    }

    #endregion

    #region Boosters

    /// <summary>
    /// Counts booster uses and adds their single-unit value to coinsCouldSpend. For example, 2 uses
    /// at a single price of 50 add 100.
    /// </summary>
    public void UseBooster(BoosterType boosterType, int count, Slot slot)
    {
        if (boosterUsed.ContainsKey(boosterType))
        {
            boosterUsed[boosterType] += count;
        }
        else
        {
            boosterUsed.Add(boosterType, count);
        }

        coinsCouldSpend += count * boosterSettings.GetBoosterPriceSingle(boosterType);
    }

    /// <summary>
    /// Stores the latest duration rather than summing durations, and also counts one regular use of
    /// the same booster.
    /// </summary>
    public void UseUnlimitedBooster(BoosterType boosterType, int duration)
    {
        if (boosterUnlimitedUsed.ContainsKey(boosterType))
        {
            boosterUnlimitedUsed[boosterType] = duration;
        }
        else
        {
            boosterUnlimitedUsed.Add(boosterType, duration);
        }

        if (boosterUsed.ContainsKey(boosterType))
        {
            boosterUsed[boosterType] += 1;
        }
        else
        {
            boosterUsed.Add(boosterType, 1);
        }
    }

    /// <summary>
    /// Adds count to the bought tally, but adds the booster's GetBoosterPrice to coinsSpent only
    /// once, whatever count is.
    /// </summary>
    public void BuyBooster(BoosterType boosterType, int count)
    {
        if (boosterBought.ContainsKey(boosterType))
        {
            boosterBought[boosterType] += count;
        }
        else
        {
            boosterBought.Add(boosterType, count);
        }

        coinsSpent += boosterSettings.GetBoosterPrice(boosterType);
    }

    #endregion

    #region Deals

    /// <summary>
    /// The price goes into both coinsSpent and coinsCouldSpend, so goldValue covers purchased deals
    /// as well as booster use.
    /// </summary>
    public void BuyMovesDeal(int price, int count, int product_action_id)
    {
        stepPurchasesCount++;
        addedMovesCount += count;

        coinsSpent += price;
        coinsCouldSpend += price;
    }

    public void BuyLizzardDeal(int price, int count, int product_action_id)
    {
        lizzardPurchasesCount++;
        addedMovesCount += count;

        coinsSpent += price;
        coinsCouldSpend += price;
    }

    /// <summary>
    /// The type and count arguments are not recorded; each call only bumps noobHelpCount and sets
    /// both flags.
    /// </summary>
    public void NoobHelpBoosterUsed(BoosterType type, int count)
    {
        noobHelpCount++;
        noobHelpBought = true;
        noobHelpUsed = true;
    }

    #endregion

    public void StartLevel(int startMoves)
    {
        totalMovesCount = startMoves;
    }

    /// <summary>
    /// Splits a move change into spent or added. For example, 5 to 3 adds 2 to spent, and 3 to 8
    /// adds 5 to added. A rise from 0 is not counted as added, so refilling from zero moves leaves
    /// addedMovesCount unchanged.
    /// </summary>
    public void MovesChanged(int prevMoves, int newMoves)
    {
        if (newMoves < prevMoves)
        {
            spentMovesCount += (prevMoves - newMoves);
        }

        if (newMoves > prevMoves && prevMoves != 0)
        {
            addedMovesCount += (newMoves - prevMoves);
        }
    }

    #region MatchidoorEvent

    public void SetTournamentScores(int scores)
    {
        tournamentScores = scores;
    }

    #endregion

    #region Currency Points

    /// <summary>
    /// Stores the caller's dictionary itself, not a copy. A later SetEmptyCurrencies would clear
    /// that caller's instance.
    /// </summary>
    public void OnGetCurrency(Dictionary<int, int> currencyReceived)
    {
        this.currencyReceived = currencyReceived;
    }

    /// <summary>
    /// Replaces currencyReceived with a new dictionary that sums reward counts per reward type. For
    /// example, two rewards of the same type with counts 3 and 4 give one entry of 7.
    /// </summary>
    public void OnGetCurrency(List<LevelReward> rewards)
    {
        currencyReceived = new Dictionary<int, int>();
        for (int i = 0; i < rewards.Count; i++)
        {
            LevelReward reward = rewards[i];
            if (currencyReceived.ContainsKey((int) reward.type))
            {
                currencyReceived[(int) reward.type] += reward.count;
            }
            else
            {
                currencyReceived.Add((int) reward.type, reward.count);
            }
        }
    }
    #endregion

    #region Match 3

    /// <summary>
    /// Must run before EndMatch3, because EndMatch3 measures duration from the startTime set here.
    /// Reads the current level's balance, AB state, fruits and lives, then sends LevelLoaded.
    /// </summary>
    public void StartMatch3()
    {
        startTime = DateTimeUtils.GetCurrentTime();
        duration = 0;

        totalMovesCount = SessionAssistant.MovesCount;

        bundleVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        levelVersion = LevelLoadController.currLevelBalance.levelVersion;
        levelDate = LevelLoadController.currLevelBalance.levelDate;
        typeId = LevelLoadController.CurrLevelBalanceGroup.typeId;

        isABLevel = false;
        abGroupName = string.Empty;
        abGroupVariant = 0;
        // A level counts as AB only when both a group id and a variant are present; otherwise the
        // defaults set just above are kept.
        if (!string.IsNullOrEmpty(LevelLoadController.CurrentABGroupId) && LevelLoadController.CurrentABVariant != null)
        {
            isABLevel = true;
            abGroupName = LevelLoadController.CurrentABGroupId;
            abGroupVariant = LevelLoadController.CurrentABVariant.id;
        }

        match3Type = LevelLoadController.Match3Type;
        match3Key = LevelLoadController.LevelKey;
        levelId = LevelLoadController.CurrentLevel;
        levelDifficulty = LevelLoadController.currLevelBalance.complexity;

        // Tutorial levels also fire a sequence event; for example, level 3 sends "level_3_start"
        // when maxLevel is 3 or more.
        if (levelId <= TutorialStepSettings.maxLevel)
        {
            string sequenceName = "level_" + levelId + "_start";
            MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(
                x => x.TutorialSequence(sequenceName));
        }

        //TilesRatio
        Fruit[] fruits = LevelLoadController.currFieldData.fruits;
        tilesRatio.Clear();
        for (int i = 0; i < fruits.Length; i++)
        {
            // If several fruits share a num, only the first one's probability is kept.
            if (!tilesRatio.ContainsKey(fruits[i].num))
            {
                tilesRatio.Add(fruits[i].num, fruits[i].probability);
            }
        }

        // Starting value only; OnChange overwrites it with the bottle's MaxLiquid once the bottle
        // reports.
        xBoosterSpeed = LevelLoadController.currLevelBalance.capacity;

        // Remaining infinite-lives time, or -1 when infinite lives are not active.
        unlimitedLives = MonoSingleton<GameController>.Instance.IsInfiniteLives ? MonoSingleton<GameController>.Instance.GetInfinityLivesTimeLeft() : -1;

        SetTrackData(completed: false);

        MonoSingleton<AnalyticsController>.Instance.Call<ILevelHandler>(x => x.LevelLoaded(trackData));
    }

    public void FirstMoveMaked()
    {
        MonoSingleton<AnalyticsController>.Instance.Call<ILevelHandler>(x => x.LevelFirstMoveMaked(trackData));
    }

    /// <summary>
    /// levelAttemptsCount counts the current attempt as well when the level is won. For example, 2
    /// recorded fails gives 3 on completion, and 2 on failure.
    /// </summary>
    public void EndMatch3(bool completed, bool exit = false)
    {
        endTime = DateTimeUtils.GetCurrentTime();
        duration = endTime - startTime;

        int fails = GameController.Instance.GetMatch3Fails(match3Key, match3Type);
        levelAttemptsCount = !completed ? fails : fails + 1;

        SetTrackData(completed, exit);

        // Both handler calls come before ResetValues. trackData shares its dictionary instances
        // with this class, so resetting first would send cleared booster, bomb and tile data.
        MonoSingleton<AnalyticsController>.Instance.Call<ILevelHandler>(x => x.LevelComplete(trackData));
        MonoSingleton<AnalyticsController>.Instance.Call<ILevelHandler>(x => x.ProgressionEndLevel(trackData));

        if (completed && match3Type == Match3Type.Default)
        {
            //Функционал для обновления прогресса рефералов сервером
            StorageController sc = MonoSingleton<StorageController>.Instance;
            var refferalsManager = RefferalsManager.GetInstance();
            int lvl = sc.Progress.Match3Level; 
            // Sends the stored match-3 level to the referrals manager, and only after a completed
            // level of the Default type.
            refferalsManager.SaveUser(null, null, lvl);
        }

        ResetValues();

        // A failure or exit clears the AB name and variant, while a win keeps them until the next
        // StartMatch3 sets them again.
        if (!completed || exit)
        {
            abGroupName = string.Empty;
            abGroupVariant = 0;
        }
    }

    /// <summary>
    /// Copies all tracked values into trackData. The dictionaries are assigned by reference, so
    /// they are not snapshots.
    /// </summary>
    private void SetTrackData(bool completed, bool exit=false)
    {
        this.completed = completed;

        trackData.bundleVersion = bundleVersion;
        trackData.levelVersion = levelVersion;
        trackData.levelDate = DateTimeUtils.ParseIntDate(levelDate);
        trackData.ABGroupName = abGroupName;
        trackData.isABLevel = isABLevel;
        trackData.type = match3Type;
        trackData.key = match3Key;
        trackData.levelId = levelId;
        trackData.typeId = typeId;
        trackData.isTutorial = isTutorial;
        trackData.levelAttemptsCount = levelAttemptsCount;
        trackData.levelDifficulty = levelDifficulty;

        trackData.duration = duration;

        // Goals and finishRate are only filled for collect-type level logic; for any other logic,
        // trackData keeps whatever those two fields held before.
        CollectLevelLogic logic = SessionAssistant.logic as CollectLevelLogic;
        if (logic != null)
        {
            List<CollectingTask> goals = logic.GetMainTaskList();
            trackData.goals = goals;
            trackData.finishRate = GetFinishRate(goals);
        }

        trackData.movesTotal = totalMovesCount;
        trackData.movesSpent = spentMovesCount;
        trackData.movesAdded = addedMovesCount;

        trackData.x_booster_count = xBoosterCount;
        trackData.x_booster_speed = xBoosterSpeed;
        trackData.x_booster_fill_count = xBoosterFillAmount;

        trackData.completed = completed;
        trackData.exit = exit;

        trackData.stepPurchases = stepPurchasesCount;
        trackData.lizzardPurchases = lizzardPurchasesCount;
        trackData.boosterUsed = boosterUsed;
        trackData.boosterUnlimitedUsed = boosterUnlimitedUsed;
        trackData.boosterBought = boosterBought;
        trackData.bombs = bombs;

        trackData.noobBoosterUsed = noobHelpUsed;
        trackData.noobBoosterBought = noobHelpBought;

        trackData.coinsSpent = coinsSpent;
        trackData.goldValue = coinsCouldSpend;
        trackData.currencyReceived = currencyReceived;

        // Deposit fields are only updated when a purchase history exists.
        if (iapHistory != null)
        {
            // A player is a new depositor when they were not a depositor at the baseline but are
            // one now.
            trackData.newDepositor = !depositorStateOnStart && iapHistory.IsDepositor();
            trackData.isDepositor = iapHistory.IsDepositor();
            trackData.depositsCount = iapHistory.DepositsOnLvl + iapHistory.DepositsBeforeLevel;
            trackData.gross = iapHistory.Gross;
        }

        trackData.tilesRatio = tilesRatio;

        trackData.tournament_scores = tournamentScores;

        trackData.streakStep = streakStep;
        trackData.additionalEventProgress2 = additionalEventProgress2;

        trackData.unlimitedLives = unlimitedLives;

        // Moves the baseline forward, so the first deposit is reported once. For example, it shows
        // in EndMatch3's data, while a later StartMatch3 then reports false.
        if (trackData.newDepositor)
            depositorStateOnStart = true;

    }

    /// <summary>
    /// Averages each task's Collected/Need ratio. For example, tasks at 5/10 and 10/10 give (0.5 +
    /// 1.0) / 2 = 0.75. An empty list gives 0/0, which in float arithmetic is NaN.
    /// </summary>
    private float GetFinishRate(List<CollectingTask> tasks)
    {
        float rate = 0;
        for (int i = 0; i < tasks.Count; i++)
        {
            CollectingTask task = tasks[i];
            rate += (float) task.Collected/task.Need;
        }

        return rate/tasks.Count;
    }

    #endregion

    #region X Booster

    /// <summary>
    /// Counts each time the energy bottle reports a fill; the count is sent as x_booster_count.
    /// </summary>
    public void OnFill(EnergyBottle bottle)
    {
        xBoosterCount++;
    }

    /// <summary>
    /// Keeps the bottle's latest capacity and liquid level for the next SetTrackData call.
    /// </summary>
    public void OnChange(EnergyBottle bottle)
    {
        xBoosterSpeed = bottle.MaxLiquid;
        xBoosterFillAmount = bottle.Liquid;
    }

    #region Not used

    public void OnStartFilling(EnergyBottle bottle)
    {
    }

    public void OnFinishFilling(EnergyBottle bottle)
    {
    }

    #endregion

    #endregion

    #region Bomb

    /// <summary>
    /// Reads the count before incrementing, so a radius outside the seeded keys 0 to 3 throws
    /// KeyNotFoundException.
    /// </summary>
    public void OnBomb(int radius, IExplosion explosion, Slot slot)
    {
        bombs[radius]++;
    }

    public void OnBomb(int radius)
    {
        
    }

    #endregion

    /// <summary>
    /// Passes the call straight to LevelLoadController; it does not use this controller's tracked
    /// state.
    /// </summary>
    public LevelBalanceGroup GetLevelGroupByTypeAndKey(Match3Type match3Type, string levelKey)
    {
        return LevelLoadController.GetBalanceGroupByTypeAndKey(match3Type, levelKey);
    }
}
