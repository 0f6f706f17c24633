/*
 * Tracks the rating currency and rating level in a ScriptableObject. Init reads both from the game
 * progress, rebuilds them from completed quests when the stored level is 0, and subscribes to
 * currency changes. When the balance reaches the next level's goal, CheckForLevelUp opens a reward
 * popup. The level rises, the goal's points are spent and the rewarding lock is released only in
 * the popup's callback, so no second level-up starts while one is showing.
 */
using System;
using UnityEngine;
using Assets.Scripts.Core;
using Products;

namespace Rating
{
[CreateAssetMenu(fileName = "RatingController", menuName = "Scriptable Objects/Rating/RatingController")]
public class RatingController : ScriptableObject
{
    public const string NAME = "RatingController";
    
    public string rewardPopupName;
    public LevelGoal defaultLevelGoal;
    public LevelGoal[] overridedGoals;
    public bool autoReceiving;

    /// <summary>
    /// Copy of the rating currency balance, refreshed in OnCurrencyChanged and compared against
    /// goals in CheckForLevelUp.
    /// </summary>
    int currentValue;
    int currentLevel;
    // block for animation
    bool rewarding = false;

    public bool Rewarding => rewarding;

    /// <summary>
    /// The first override whose level equals lvl wins; any other level uses defaultLevelGoal.
    /// </summary>
    public LevelGoal GetLevelGoal(int lvl)
    {
        for (int i = 0, max = overridedGoals.Length; i < max; i ++)
            if (overridedGoals[i].level == lvl)
                return overridedGoals[i];
        return defaultLevelGoal;
    }

    public int CurrentLevel
    {
        get { return currentLevel; }
        // Writing the level also copies it into the progress object's rt.
        private set
        {
            currentLevel = value;
            GameController.Instance.GetProgress().rt = currentLevel;
        }
    }

    public int CurrentValue => currentValue;

    /// <summary>
    /// Must run before the other methods: it makes sure the currency exists, loads the level and
    /// subscribes. A stored level of 0 triggers RepairProgress, which derives the level and balance
    /// from completed quests.
    /// </summary>
    public void Init()
    {
        TryInitCurrency();
        currentLevel = GameController.Instance.GetProgress().rt;
        if (currentLevel == 0)
        {
            RepairProgress();
        }
        GameController.Instance.OnCurrencyChanged += OnCurrencyChanged;
        // Read after RepairProgress, because that method may have rewritten the balance.
        currentValue = GameController.Instance.GetCurrency(SoftCurrencyType.Rating);
        rewarding = false;
        if (autoReceiving)
        {
            CheckForLevelUp();
        }
    }

    /// <summary>
    /// Unsubscribes first, so initializing again leaves a single handler.
    /// </summary>
    public void ReInit()
    {
        GameController.Instance.OnCurrencyChanged -= OnCurrencyChanged;
        Init();
    }

    /// <summary>
    /// Adds the points through GameController, then reports the amount and action id to analytics.
    /// </summary>
    public void AddRating(int amount, string actionId)
    {
        GameController.Instance.AddCurrency(amount, SoftCurrencyType.Rating);
        AnalyticsController.Instance.Call<IRatingHandler>(x => x.Rating(new DTORating { pointsCount = amount, actionId = actionId }));
    }

    /// <summary>
    /// Climbs levels while the remaining points exceed the next goal, subtracting each goal as it
    /// goes. With 250 points and goals of 100 for levels 2 and 3 and 200 for level 4, it ends at
    /// level 3 with 50 left. A remainder exactly equal to the next goal is not spent, because the
    /// test is strictly greater.
    /// </summary>
    void RepairProgress()
    {
        int totalAmount = RatingBalance.RepairProgressScore();
        int iteratedAmount = totalAmount;
        currentLevel = 1;
        int pointsNeeded;
        while (iteratedAmount > (pointsNeeded = GetLevelGoal(currentLevel + 1).pointsNeeded))
        {
            iteratedAmount -= pointsNeeded;
            currentLevel++;
        }
        CurrentLevel = currentLevel;
        // The leftover becomes the balance, set directly on storage progress; analytics gets the
        // full total.
        MonoSingleton<StorageController>.Instance.Progress.SetCurrency(iteratedAmount, SoftCurrencyType.Rating);
        AnalyticsController.Instance.Call<IRatingHandler>(x => x.Rating(new DTORating { pointsCount = totalAmount, actionId = "RepairProgress" }));
    }

    void OnCurrencyChanged(SoftCurrencyType type, ValueChangedArgs<int> value)
    {
        if (type == SoftCurrencyType.Rating)
        {
            currentValue = value.New;
            if (autoReceiving)
            {
                CheckForLevelUp();
            }
        }
    }

    public void CheckForLevelUp()
    {
        var levelGoal = GetLevelGoal(currentLevel + 1);
        // The rewarding check stops a second popup while one is open. Only one level is granted
        // per check, so a large balance levels up across successive checks.
        if (currentValue >= levelGoal.pointsNeeded && !rewarding)
        {
            LevelUp(levelGoal);
        }
    }

    void LevelUp(LevelGoal goal)
    {
        // Set before the popup opens and cleared in its close callback.
        rewarding = true;
        // show popup reward with NextLevel
        var popup = UIMainController.Instance.GetWindow<UIBaseRewardPopup>(rewardPopupName);
        if (popup)
        {
            int[] weights = null;
            // A nested weighted pack builds its product list through GetWeightedProducts, and a
            // plain products pack hands over its Products; any other pack type leaves
            // popup.Products as it was.
            if (goal.pack is NestedWeightedProductsPack)
                popup.Products = (goal.pack as NestedWeightedProductsPack).GetWeightedProducts(ref weights);
            else if (goal.pack is ProductsPack)
                popup.Products = (goal.pack as ProductsPack).Products;
            // Shows the level about to be reached, because CurrentLevel rises only in the
            // callback.
            popup.text.text = (CurrentLevel + 1).ToString();
            popup.OpenPopup(
                x =>
                {
                    CurrentLevel += 1;
                    // Only the goal's points are subtracted, so any surplus carries over toward
                    // the next level.
                    GameController.Instance.TrySubstractCurrency(goal.pointsNeeded, SoftCurrencyType.Rating);
                    rewarding = false;
                });
        }
    }

    protected void TryInitCurrency()
    {
        // Creates the rating currency at 0 through SetHiddenCurrency when it is missing.
        if (!GameController.Instance.HasCurrency(SoftCurrencyType.Rating))
            GameController.Instance.GetProgress().SetHiddenCurrency(0, SoftCurrencyType.Rating);
    }

    // for debug
    public void DebugAddCurrency(int amount)
    {
        // Does nothing when no GameController instance exists.
        if (GameController.HasInstance)
            AddRating(amount, "debug");
    }

    [Serializable]
    public class LevelGoal
    {
        public int level;
        public int pointsNeeded;
        [Expanded]
        public BaseProductsPack pack;
    }
}

}
