/*
 * Tracks a battle-pass score (Progress) against the sorted, distinct goals taken from rewards, and
 * pays out rewards through the event's RewardPart. OnInit must run before any goal lookup, because
 * it builds Goals and caches the CurrencyPart. UpdateEvent refreshes the purchase state from
 * BuyIapEventPart and checks goals, counting currency that is held but not yet converted. When a
 * higher goal is reached it sends analytics and shows the event popup once. Rewards are claimed
 * one at a time through ReciveReward, or in bulk in EndEvent, which first converts the remaining
 * currency into Progress.
 */
using Assets.Scripts.Core;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InGameEvents
{
    public class BattlePassPart : EventPart, IAdditionalCurrencyTaskLogic
    {
        /// <summary>
        /// Upper bound for Progress, enforced only in ConvertCurrencyToScore; IsCompleted compares
        /// against it.
        /// </summary>
        public int maxProgress;

        public int Progress { get; set; }
        public bool IsPurchased { get; private set; }

        public List<int> Goals { get; private set; }
        /// <summary>
        /// Highest goal already announced. It is not saved: OnInit recomputes it from Progress
        /// alone, without held currency.
        /// </summary>
        public int LastShownGoal { get; private set; }
        /// <summary>
        /// Each entry links a goal and a paid flag to an index into RewardPart.rewards.
        /// </summary>
        public List<BattlePassRewardData> rewards;

        /// <summary>
        /// Cloned at the event end to collect every unclaimed product into one gift.
        /// </summary>
        public Products.ProductsPack finalPackTemplate;

        private CurrencyPart currencyPart;

        public override void OnInit()
        {
            BuyIapEventPart buyIapEventPart = EventItem.GetPart<BuyIapEventPart>();
            IsPurchased = buyIapEventPart.IsSoldOut();            
            // Free and paid rewards can share a goal, hence Distinct. Sorting ascending lets the
            // lookups scan from the top; goals {10, 5, 10} become [5, 10].
            Goals = rewards.Select(x => x.goal).Distinct().ToList();
            Goals.Sort();
            currencyPart = EventItem.GetPart<CurrencyPart>();
            LastShownGoal = GetLastGoal(Progress);
        }

        public override void UpdateEvent()
        {
            base.UpdateEvent();
            // Re-read on each update so that a purchase made during the event unlocks the paid
            // rewards.
            BuyIapEventPart buyIapEventPart = EventItem.GetPart<BuyIapEventPart>();
            IsPurchased = buyIapEventPart.IsSoldOut();
            CheckGoals();
        }

        private void CheckGoals()
        {
            // Held currency counts toward the goal here without being deducted; it moves into
            // Progress only in ConvertCurrencyToScore.
            int difference = 0;
            if (currencyPart != null)
            {
                SoftCurrencyType type = currencyPart.currencyType;
                difference = MonoSingleton<GameController>.Instance.GetCurrency(type);
            }
            // Example: Progress 40, 15 held, Goals [10, 50, 100] gives 55, so goal 50; if
            // LastShownGoal was 10, the goal is announced once.
            int goal = GetLastGoal(Progress + difference);
            if (LastShownGoal < goal)
            {
                LastShownGoal = goal;
                OnGoalPassed();
            }
        }

        private void OnGoalPassed()
        {
            MonoSingleton<AnalyticsController>.Instance.Call<IBattlePassHandler>(x =>
            {
                var data = new DTOBattlePassProgress(this);
                // goldKey is 1 when the paid pass is owned, otherwise 0.
                data.goldKey = IsPurchased ? 1 : 0;
                data.stageComplete = GetStage(LastShownGoal);
                x.BattlePassProgress(data);
            });
            EventItem.ShowPopup();
        }

        /// <summary>
        /// Scans from the highest goal and returns the largest goal not above progress, or 0 when
        /// progress is below the first goal or Goals is empty; with Goals [5, 10, 20], progress 12
        /// gives 10.
        /// </summary>
        public int GetLastGoal(int progress)
        {
            for (int i = Goals.Count - 1; i >= 0; i--)
            {
                if (progress >= Goals[i])
                {
                    return Goals[i];
                }
            }
            return 0;
        }

        /// <summary>
        /// Same scan as GetLastGoal, but returns the 1-based position of the goal; with Goals [5,
        /// 10, 20], progress 12 gives 2 and progress 3 gives 0.
        /// </summary>
        public int GetStage(int progress)
        {
            for (int i = Goals.Count - 1; i >= 0; i--)
            {
                if (progress >= Goals[i])
                {
                    return (i + 1);
                }
            }
            return 0;
        }

        public void ConvertCurrencyToScore()
        {
            int difference;
            ConvertCurrencyToScore(out difference);
        }

        /// <summary>
        /// Moves all held currency into Progress, then clamps Progress to maxProgress. difference
        /// keeps the full amount subtracted: Progress 90, max 100 and 25 held give 25 subtracted,
        /// difference 25 and Progress 100.
        /// </summary>
        public void ConvertCurrencyToScore(out int difference)
        {
            difference = 0;
            if (currencyPart != null)
            {
                SoftCurrencyType type = currencyPart.currencyType;
                // With no currency held, it returns with difference 0 and Progress unchanged.
                if (!MonoSingleton<GameController>.Instance.HasCurrency(type))
                {
                    return;
                }
                int currencyAmount = MonoSingleton<GameController>.Instance.GetCurrency(type);
                if (MonoSingleton<GameController>.Instance.TrySubstractCurrency(currencyAmount, type))
                {
                    Progress += currencyAmount;
                    difference = currencyAmount;
                    if (Progress > maxProgress)
                    {
                        currencyAmount -= Progress - maxProgress;
                        Progress = maxProgress;
                    }
                }
            }
        }

        /// <summary>
        /// Reports the claim with the stage of the reward's goal and a free or gold trigger, then
        /// claims through the index overload.
        /// </summary>
        public void ReciveReward(BattlePassRewardData rewardData, System.Action callback = null)
        {
            MonoSingleton<AnalyticsController>.Instance.Call<IBattlePassHandler>(x =>
            {
                var trackData = new DTOBattlePassWindow(this);
                trackData.stage = GetStage(rewardData.goal);
                trackData.triggerId =  !rewardData.paid ? "free_claim" : "gold_claim";
                x.BattlePassWindow(trackData);
            });
            ReciveReward(rewardData.rewardIndex, callback);
        }

        /// <summary>
        /// index is the position in rewards and only confirms the reward exists; RewardPart is
        /// given the rewardIndex value.
        /// </summary>
        public void ReciveReward(int rewardIndex, System.Action callback = null)
        {
            // An unknown rewardIndex does nothing, and the callback is not called.
            int index = rewards.FindIndex(x => x.rewardIndex == rewardIndex);
            if (index > -1)
            {
                RewardPart rewardPart = EventItem.GetPart<RewardPart>();
                // Already received rewards are skipped without calling the callback. The reward is
                // marked received only inside the popup callback, not when the popup opens.
                if (!rewardPart.IsReceived(rewardIndex))
                {
                    UIBaseRewardPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>("RewardPopup");
                    // rewardIndex is used directly as the position in rewardPart.rewards.
                    window.GiftsPack = rewardPart.rewards[rewardIndex].pack;
                    window.OpenPopup(x =>
                    {
                        rewardPart.ReceivedReward(rewardIndex);
                        callback.SafeCall();
                    });
                }
            }
        }

        public bool IsRewardReceived(int rewardIndex)
        {
            RewardPart rewards = EventItem.GetPart<RewardPart>();
            return rewards.IsReceived(rewardIndex);
        }

        public override void Save(EventData.SEvent sEvent)
        {
            // Only Progress is written here; the base part saves the rest.
            sEvent.progress = Progress;
            base.Save(sEvent);
        }

        public override void Load(EventData.SEvent sEvent)
        {
            Progress = sEvent.progress;
            base.Load(sEvent);
        }

        public override void EndEvent()
        {
            // Rewards are paid out before base.EndEvent runs.
            ReceiveAllRewards();
            base.EndEvent();
        }

        protected void ReceiveAllRewards()
        {
            var rewardsPart = EventItem.GetPart<RewardPart>();
            var gift = Instantiate(finalPackTemplate);
            bool isPurchased = IsPurchased;
            // Conversion comes first so that held currency counts toward which goals qualify.
            ConvertCurrencyToScore();
            foreach (var rewardPass in rewards)
            {
                // Unreached goals are skipped. Paid rewards also require the pass to have been
                // bought.
                if (rewardPass.goal > Progress)
                {
                    continue;
                }
                if (rewardPass.paid && !isPurchased)
                {
                    continue;
                }
                bool isReceived = rewardsPart.IsReceived(rewardPass.rewardIndex);
                if (!isReceived)
                {
                    var rewardReward = rewardsPart.rewards[rewardPass.rewardIndex];
                    // The reward is flagged received immediately, before the popup is shown, and
                    // its products are merged into the single cloned gift.
                    rewardReward.Received = true;
                    gift.Products.AddRange(rewardReward.pack.Products);
                }
            }

            // The popup opens only if at least one reward was collected. WaitForReapply stays true
            // until the popup callback runs.
            if (gift.Products.Count() > 0)
            {
                StorageController.Instance.WaitForReapply = true;
                var rewardPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>("RewardPopup");
                rewardPopup.GiftsPack = gift;
                rewardPopup.OpenPopup(x =>
                {
                    StorageController.Instance.WaitForReapply = false;
                    MonoSingleton<AnalyticsController>.Instance.Call<IBattlePassHandler>(xx =>
                    {
                        var trackData = new DTOBattlePassWindow(this);
                        trackData.triggerId = "final_claim";
                        xx.BattlePassWindow(trackData);
                    });
                });
            }
        }

        public bool IsCompleted()
        {
            return Progress >= maxProgress;
        }

        #region Support subclasses
        /// <summary>
        /// Serialized reward row: goal is compared with Progress, paid needs the purchase, and
        /// rewardIndex addresses RewardPart.rewards.
        /// </summary>
        [System.Serializable]
        public class BattlePassRewardData
        {
            public bool paid;
            public int goal;
            public int rewardIndex;
        }
        #endregion
    }
}
