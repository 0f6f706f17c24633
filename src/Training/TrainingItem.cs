/*
 * Asset that describes one training: a key used for localized texts and view keys, an animal type,
 * an upgrade with one price per level, a cutscene and optional rewards. Views call PlayAction and
 * BuyAction to advance the upgrade, and PlayCutSceneAction to close the journal, send analytics,
 * start the cutscene through ActionManager and queue the reward popup at its end. cutsceneState is
 * the shared runtime flag. Once it is Finished, Available turns false and views show the finished
 * panel and list the item last.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using Products;
using Shop;
using UnityEngine;

namespace Training
{
    /// <summary>
    /// Training Item repeat shop item
    /// </summary>
    [CreateAssetMenu(menuName = "Training/Training Item")]
    public class TrainingItem : ScriptableObject
    {
        /// <summary>
        /// Hidden in the Inspector, so it is edited only through a custom editor or code.
        /// </summary>
        [HideInInspector]
        public List<ConditionNode> conditions = new List<ConditionNode>();

        public string key;
        public string animalName;
        public AnimalType animalType;
        public Status status;
        public Sprite notificationIcon;
        public Transform iconPrefab;
        public QuestObject cutsceneObject;
        public UpgradableItemWithPrice upgrade;

        /// <summary>
        /// NonSerialized, so these runtime values are not written into the asset. currentStatus
        /// starts each run as locked.
        /// </summary>
        [NonSerialized]
        public CutsceneState cutsceneState;
        [NonSerialized]
        public Status currentStatus = Status.locked;
        public ProductsPack rewards;

        /// <summary>
        /// Get current price
        /// </summary>
        public Price GetCurrentPrice()
        {
            // Returns the price of the next level, indexed by current progress. With three prices,
            // progress 2 gives prices[2], and progress 3 gives null, which marks all levels as
            // bought.
            if (upgrade.upgrade.currentProgress < upgrade.prices.Count)
            {
                return upgrade.prices[upgrade.upgrade.currentProgress];
            }
            return null;
        }

        /// <summary>
        /// Play cutscene action via unlock
        /// </summary>
        public virtual void PlayCutSceneAction()
        {
            // Runs only while cutsceneState still holds the enum default. It is set to Finished
            // only once the cutscene starts, so a call while another cutscene runs can be repeated.
            if (cutsceneState == default(CutsceneState))
            {
                var journal = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal");
                if (journal.IsWindowCompletelyOpen())
                {
                    journal.CloseWindow();
                }

                // Analytics gets this key with the action "finished" before the cutscene is
                // checked, so the event is sent even when another cutscene blocks this one.
                var trainingData = new DTOTraining
                                   {
                                       trainingId = this.key,
                                       actionId   = "finished"
                                   };
                MonoSingleton<AnalyticsController>.Instance.Call<ITrainingHandler>(x => x.Training(trainingData));

                if (!ActionManager.Instance.IsRunning)
                {
                    ActionManager.Instance.ReadFromScriptableObject(cutsceneObject, new Quest(), true);
                    if (rewards != null)
                    {
                        // A callback node at the end of the loaded cutscene opens the reward popup
                        // only after the cutscene has played.
                        var node = ScriptableObject.CreateInstance<CallbackNode>();
                        node.callback = GiveOutRewards;
                        ActionManager.Instance.AddNodeAtFinish(node);
                    }

                    ActionManager.Instance.DoStart();
                    cutsceneState = CutsceneState.Finished;
                }
            }
        }
        
        /// <summary>
        /// Shows this item's rewards pack in the shared reward popup. It also marks the cutscene as
        /// Finished, as the start path already did.
        /// </summary>
        private void GiveOutRewards()
        {
            var rewardsWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>("RewardPopup");
            rewardsWindow.GiftsPack = rewards;
            rewardsWindow.OpenPopup();
            cutsceneState = CutsceneState.Finished;
        }

        /// <summary>
        /// Play forced cutscene action after unlock
        /// </summary>
        public virtual void PlayForceCutSceneAction()
        {
            // Replays the cutscene only for an item that is already Finished. It sends no
            // analytics and gives no rewards.
            if (cutsceneState == CutsceneState.Finished)
            {
                var journal = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal");
                if (journal.IsWindowCompletelyOpen())
                {
                    journal.CloseWindow();
                }
                // if there is no playing cutscene - play it
                if (!ActionManager.Instance.IsRunning)
                {
                    ActionManager.Instance.ReadFromScriptableObject(cutsceneObject, new Quest(), true);
                    ActionManager.Instance.DoStart();
                }

                cutsceneState = CutsceneState.Finished;
            }
        }

        /// <summary>
        /// Rewards window for training
        /// </summary>
        public virtual void OnButtonShowReward(UITrainingItem element)
        {
            // Without rewards nothing opens. The tooltip lists the pack's products at the position
            // of the view's rewardTooltipPosition anchor.
            ProductsPack givenRewards = rewards;

            if (givenRewards != null)
            {
                var tooltipRewardView = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>("RewardTooltip");
                tooltipRewardView.SetData(givenRewards.Products, element.rewardTooltipPosition.position);
                tooltipRewardView.OpenPopup();
            }
        }

        public virtual void PlayAction()
        {
            Action onPlay = null;
            // When the upgrade invokes this callback from PlayLevel, this item becomes the
            // controller's current training item.
            onPlay = () =>
                     {
                         TrainingController.Instance.currentTrainingItem = this;
                         onPlay                                          = null;
                     };
            upgrade.upgrade.PlayLevel(onPlay);
        }

        /// <summary>
        /// Action for buy level in training
        /// </summary>
        public virtual void BuyAction()
        {
            // Once every level is bought the price is null and nothing is attempted. Whether the
            // purchase succeeds is decided inside TryIncreaseProgressByBuy.
            var price = GetCurrentPrice();
            if (price != null)
            {
                upgrade.upgrade.TryIncreaseProgressByBuy(price);
            }
        }

        /// <summary>
        /// Status is Available
        /// </summary>
        public bool Available()
        {
            // Checks the runtime currentStatus, not the serialized default status.
            return currentStatus != Status.locked && cutsceneState != CutsceneState.Finished;
        }

        public bool Finished()
        {
            return cutsceneState == CutsceneState.Finished;
        }
    }
}
