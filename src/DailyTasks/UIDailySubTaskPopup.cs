/*
 * Shows one daily sub-task in the event popup and acts on its play button. InitElements builds the
 * reward and task element views once. UpdateElements refreshes the progress, the description and
 * which of the change-task and get-reward buttons is visible. OnPlayButtonClick picks an action
 * from the task state: start the task, pay its reward, drop it once expired, or skip it for coins.
 * Each path that finishes the task goes through Hack, which waits for the end of the frame,
 * detaches from the parent window and passes the task to the parent event's EndSubTask.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using InGameEvents;
using Products;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DailyTasks
{
    public class UIDailySubTaskPopup : UISpecialEventPopup
    {
        protected IDailyTaskEventItem parentEventItem;
        protected DailyTaskSubEventItem eventItem;
        public DailyTaskSubEventItem EventItem => eventItem;

        [SerializeField] protected RectTransform taskRoot;
        [SerializeField] protected RectTransform uiRewardRoot;
        [SerializeField] protected Button playButton;
        [SerializeField] protected TMP_Text playButtonText;
        [SerializeField] protected Vector2 rewardPopupCellSize;
        [SerializeField] protected bool useFlyRewardWindow;

        /// <summary>
        /// Guards InitElements so repeated calls do not instantiate the reward and task views
        /// again.
        /// </summary>
        protected bool isInit;
        protected List<UIDailyTaskElement> uiTasks = new List<UIDailyTaskElement>();
        protected List<UIBaseProduct> uiRewards = new List<UIBaseProduct>();
        [SerializeField] protected GameObject changeTaskButton;
        [SerializeField] protected GameObject getRewardButton;

        [Header("Analytics")] 
        [Constants("BuyIapSourceTypes")] 
        public IntConstant buySourceTypeId;
        [Constants("BuyIapSources")] 
        public IntConstant buySourceId;

        public override void InitElements()
        {
            if (!isInit)
            {
                // m_Item must be a DailyTaskSubEventItem whose ParentEventItem is already set.
                eventItem = (DailyTaskSubEventItem) m_Item;
                parentEventItem = eventItem.ParentEventItem;

                ProductsPack rewardPack = eventItem.GetReward();
                for (int i = 0; i < rewardPack.Products.Count; i++)
                {
                    Product reward = rewardPack.Products[i];
                    UIBaseProduct item = this.InstantiateClone<UIBaseProduct>(reward.Source.GetUI(), uiRewardRoot, Sibling.SetAsLastSibling, true, false);
                    // Each reward view keeps its Product as Origin.
                    item.Origin = reward;
                    uiRewards.Add(item);
                }

                List<UIDailyTaskElement> uiDynamicGameObjects = eventItem.GetTasksElements();

                for (int i = 0; i < uiDynamicGameObjects.Count; i++)
                {
                    UIDailyTaskElement element = this.InstantiateClone<UIDailyTaskElement>(uiDynamicGameObjects[i], taskRoot, Sibling.SetAsLastSibling, true, false);

                    uiTasks.Add(element);
                }

                isInit = true;
            }
        }

        public override void UpdateElements()
        {
            if (progressBar)
            {
                progressBar.SetData(eventItem.MaxProgress, eventItem.Progress);
            }

            if (descriptionText)
            {
                descriptionText.text = eventItem.Localization.Description;
            }

            // Button visibility changes only when playButton is assigned.
            if (playButton)
            {
                if (eventItem.IsDone())
                {
                    changeTaskButton.SetActive(false);
                    getRewardButton.SetActive(true);
                }
                else
                {
                    changeTaskButton.SetActive(true);
                    getRewardButton.SetActive(false);
                    
                    // The change-task button shows the skip price that OnPlayButtonClick charges.
                    UICurrencyItem cItem = changeTaskButton.GetComponent<UICurrencyItem>();
                    cItem.SetType(eventItem.SkipPrice.currencyType);
                    cItem.SetText(eventItem.SkipPrice.value.ToString());
                }
            }
        }

        public void OnPlayButtonClick()
        {
            //Task Ready To Start It
            if (eventItem.IsReadyToStart())
            {
                // EndDate 0 means the task was never started; starting it copies the parent's
                // dates, after which UpdateElements redraws the now active task.
                parentEventItem.StartSubTask(eventItem);
                UpdateElements();
            }
            //Task Complete Claim Rewards
            else if (eventItem.IsDone())
            {
                // Reached when the task is done even if its end date has passed, because IsDone is
                // tested before IsExpired. With the fly window, the popup's layout and
                // start-position settings are saved here and restored in its close callback.
                if (useFlyRewardWindow)
                {
                    UIRewardPopupWithFlight rewardPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardPopupWithFlight>("RewardPopupWithFlight");

                    Vector2 cachedSize = rewardPopup.layout.cellSize;
                    Vector3 cachedStartPosition = rewardPopup.startPosition;
                    bool cachedUseStartPosition = rewardPopup.useStartPosition;
                    rewardPopup.useStartPosition = true;
                    rewardPopup.layout.cellSize = rewardPopupCellSize;
                    rewardPopup.GiftsPack = eventItem.GetReward();
                    rewardPopup.OpenPopup(popupCallbackParams =>
                    {
                        rewardPopup.layout.cellSize = cachedSize;
                        rewardPopup.startPosition = cachedStartPosition;
                        rewardPopup.useStartPosition = cachedUseStartPosition;
                    });
                }
                else
                {
                    // Without the fly window, the reward is applied and tracked here directly.
                    ProductsPack rewardPack = eventItem.GetReward();
                    rewardPack.Use();
                    rewardPack.Track(ProductActionType.ClaimReward);
                }

                // Ends the task through Hack, which also sets the reward popup's start position to
                // uiRewardRoot.
                InvokeHelper.Invoke(Hack());
            }
            //Task Expired, Just Close It
            else if (eventItem.IsExpired())
            {
                InvokeHelper.Invoke(Hack());
            }
            //Task Undone Skip It
            else
            {
                // The only state left is an active, unfinished task; skipping it spends the
                // SkipPrice value through TrySpendCoins.
                if (MonoSingleton<GameController>.Instance.TrySpendCoins(eventItem.SkipPrice.value))
                {
                    InvokeHelper.Invoke(Hack());

                    // Tracked only after a successful spend.
                    TrackCoinsSpend(eventItem.SkipPrice.value);
                }
                else
                {
                    // Not enough coins: the bank popup opens, the parent window closes and the HUD
                    // hides, and the bank popup's callback queues the parent window to open again.
                    UIBankPopup bankPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
                    bankPopup.OpenPopup(buySourceTypeId, buySourceId, buySourceId.key, x =>
                    {
                        ParentWindow.OpenWindowInQueue();
                    });

                    ParentWindow.CloseWindow();
                    HideHUD();
                }
            }
        }

        private void TrackCoinsSpend(int priceCoins)
        {
            // The DTO is built when the handler runs, after TrySpendCoins, so product_balance
            // reports the coins left after the skip.
            MonoSingleton<AnalyticsController>.Instance.Call<IProductHandler>(y =>
            {
                IProductHandler handler = y;
                handler.ProductMovements(new DTOProduct
                {
                    productId = 1,
                    productName = "Coins",
                    product_action_id = 16,
                    amount = priceCoins,
                    priceCoins = priceCoins,
                    movement_source_id = "Location",
                    action = AnalyticsConstants.ProductMovementAction.Spend,
                    triggerId = EventItem.id,
                    triggerSourceId = "dailytask",
                    product_balance = MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.Coins)
                });
            });
        }

        private IEnumerator Hack()
        {
            // Defers the rest to the end of the current frame, after OnPlayButtonClick has
            // returned.
            yield return new WaitForEndOfFrame();

            UIRewardPopupWithFlight rewardPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardPopupWithFlight>("RewardPopupWithFlight");
            rewardPopup.startPosition = uiRewardRoot.position;

            // Detaches this popup from the parent window's open and close events before the task
            // is ended.
            ParentWindow.OnWindowOpen -= OpenWindow;
            ParentWindow.OnWindowClosed -= CloseWindow;

            // EndSubTask removes the task, raises OnSubTaskEnd, resets its progress and adds
            // replacement tasks.
            eventItem.ParentEventItem.EndSubTask(eventItem);
        }
    }
}
