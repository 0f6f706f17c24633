/*
 * Base quest journal tab: it picks a quest pack, asks its container to refresh the rows, and
 * handles the row buttons routed back from UIQuestElement. Starting a quest passes four gates in
 * order (max quest, affordability, next-day connection, scene) before CompleteQuest spends
 * currency inside an animation callback. Input on the parent window is blocked before animations
 * or completion. Subclasses override GetCurrentPack and SetActive to change the pack source and
 * the activation rules.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.EventSystem;
using Assets.Scripts.Quests;
using Assets.Scripts.Quests.EventSystem;
using UnityEngine;

public class UIQuestJournal : MonoBehaviour
{
    public UIBaseJournalWindow parentWindow;

    public UIQuestsContainer questsContainer;

    public GameObject playButtonPart;
    public List<UIAdditionalMatch3Button> match3Buttons;

    /// <summary>
    /// Remaining-quest count from the previous UpdateQuests; zero means no count has been recorded
    /// yet.
    /// </summary>
    protected int _prevQuestsDifference;

    #region Analytics
    [Header("Analytics")]
    [Constants("BuyIapSourceTypes")]
    public IntConstant buySourceTypeId;
    [Constants("BuyIapSources")]
    public IntConstant buySourceId;
    #endregion
    /// <summary>
    /// Opening the journal clears the journal node notification, using an empty key.
    /// </summary>
    void OnEnable()
    {
        MonoSingleton<GameController>.Instance.UINotificationController.RemoveNotifier(UINotificationNames.Names.JournalNode, string.Empty);
    }

    public virtual void Init(UIBaseJournalWindow window)
    {
        parentWindow = window;
        questsContainer.Init(this);
    }

    /// <summary>
    /// Calls must alternate between true and false so that each handler added to the match3 buttons
    /// is removed exactly once.
    /// </summary>
    public virtual void SetActive(bool active)
    {
        playButtonPart.SetActive(active);
        foreach (var button in match3Buttons)
        {
            if (active)
                button.OnClick += OnPlayButtonClick;
            else
                button.OnClick -= OnPlayButtonClick;
        }
    }

    public virtual void ClearAllQuests()
    {
        questsContainer.RemoveAllQuests();
    }

    public virtual void UpdateQuests()
    {
        BaseQuestPack pack = GetCurrentPack();
        if (pack != null)
        {
            // Remaining quests: 10 in total with 4 completed gives 6.
            var needQuests = pack.GetTotalQuestsCount() - pack.GetCompletedQuestsCount();

            bool wasCompleted = PreviosQuestCompleted(needQuests);

            // The container is told whether the remaining count changed since the last refresh.
            questsContainer.UpdateContent(wasCompleted);
        }
        else
        {
            questsContainer.RemoveAllQuests();
        }
    }

    /// <summary>
    /// The first call (stored 0) records the count and reports false; a changed count, such as 6
    /// then 5, is stored and reports true. Reaching 0 remaining stores 0, so the next call is
    /// treated as a first call again.
    /// </summary>
    protected virtual bool PreviosQuestCompleted(int needQuests)
    {
        if (_prevQuestsDifference == 0)
        {
            _prevQuestsDifference = needQuests;
            return false;
        }

        if (_prevQuestsDifference == needQuests)
        {
            return false;
        }

        _prevQuestsDifference = needQuests;

        return true;
    }

    /// <summary>
    /// The default pack is the current day of the quest system's current chapter.
    /// </summary>
    public virtual BaseQuestPack GetCurrentPack()
    {
        var system = MonoSingleton<QuestSystem>.Instance;
        var chapter = system.GetCurrentChapter();
        return chapter.GetCurrentDay();
    }

    public virtual void OnButtonComplete(UIQuestElement element)
    {
        var maxQuest = ResourceManager.GetGameSettings().maxQuest;
        // A quest matching the configured max quest id opens the max-level popup instead of
        // starting.
        if (maxQuest == element.Quest.Id)
        {
            var match3Popup = MonoSingleton<UIMainController>.Instance
                .GetWindow<UIMaxMatch3LevelPopup>("MaxMatch3LevelPopup");
            match3Popup.blockType = UIMaxMatch3LevelPopup.BlockProgressType.Quest;
            match3Popup.OpenPopup(x => { });
            return;
        }

        // The first currency the player cannot cover closes the journal and opens the not-enough
        // popup for that type; nothing is spent.
        foreach (var itemPrice in element.Quest.PriceCurrency)
        {
            var currencyType = (SoftCurrencyType)itemPrice.Key;
            var priceValue = itemPrice.Value;
            int found = MonoSingleton<GameController>.Instance.GetCurrency(currencyType);

            if (priceValue > found)
            {
                MonoSingleton<UIMainController>.Instance
                    .GetWindow<UIQuestJournalWindow>("Journal")
                    .CloseWindow();
                var notEnoughKeysPopup = MonoSingleton<UIMainController>.Instance
                    .GetWindow<UINotEnoughKeysWindow>("NotEnoughKeys");
                notEnoughKeysPopup.currencyType = currencyType;
                notEnoughKeysPopup.OpenWindow();
                return;
            }
        }

        if (NextDayWithNoConnectionCheck(element))
        {
            return;
        }

        if (WrongSceneCheck(element))
        {
            return;
        }

        CompleteQuest(element);
    }

    protected virtual void CompleteQuest(UIQuestElement element)
    {
        // Progress is saved before any animation; the quest itself starts only in the animation
        // callback.
        MonoSingleton<QuestSystem>.Instance.SaveProgress();
        Action removeCurrency = () =>
        {
            foreach (var itemPrice in element.Quest.PriceCurrency)
            {
                var type = (SoftCurrencyType)itemPrice.Key;
                int amount = itemPrice.Value;
                // Subtraction stops at the first currency that fails, leaving earlier currencies
                // already deducted and skipping rating and analytics for the rest.
                if (!MonoSingleton<GameController>.Instance.TrySubstractCurrency(amount, type)) return;

                if (type == SoftCurrencyType.Stars)
                {
                    // Spending stars adds QUEST_REWARD rating per star spent.
                    MonoSingleton<GameController>.Instance.RatingController.AddRating(Rating.RatingBalance.QUEST_REWARD * itemPrice.Value, Rating.RatingBalance.QUEST_ACTION_ID);
                }

                var productIdAndName = AnalyticsConstants.GetProductByCurrency(type);
                // The reported balance is read after the subtraction.
                MonoSingleton<AnalyticsController>.Instance.Call<IProductHandler>(
                    x => x.ProductMovements(new DTOProduct
                    {
                        productId = productIdAndName.Key,
                        productName = productIdAndName.Value,
                        movement_source_type_id = AnalyticsConstants.GS_MOVEMENT_SOURCE_TYPE_QUEST,
                        product_action_id = AnalyticsConstants.GS_PRODUCT_ACTION_ACTIVATE,
                        amount = amount,
                        movement_source_id = "Location",
                        action = AnalyticsConstants.ProductMovementAction.Spend,
                        triggerId = element.Quest.Id,
                        triggerSourceId = "quest",
                        product_balance = MonoSingleton<GameController>.Instance.GetCurrency(type)
                    }));
            }
        };
        // Rows that stay visible only fly the price icons; the last untimed stage also closes its
        // button panel, may open the reward popup and notifies the quest completion handlers.
        if (!element.ShouldHideQuestElement())
        {
            parentWindow.BlockInput();
            element.PlayFlyingCurrency(() =>
            {
                element.Quest.Start();
                removeCurrency();
                MonoSingleton<UIMainController>.Instance.AutoCloseAllWindow();
            });
        }
        else
        {
            parentWindow.BlockInput();
            element.PlayStartQuestAnimation(
            () =>
            {
                element.Quest.Start();
                removeCurrency();
                MonoSingleton<UIMainController>.Instance.AutoCloseAllWindow();
            });

            // A reward is offered only when the group reports itself ready and returns a pack.
            Products.ProductsPack productsPack = null;
            if (element.GetQuestGroup() != null && element.GetQuestGroup().IsReadyForReward())
                productsPack = element.GetQuestGroup().GetRewardPack();

            if (productsPack)
            {
                UIRewardPopupWithFlight rewardPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardPopupWithFlight>("RewardPopupWithFlight");
                float cachedDelay = rewardPopup.delay;
                rewardPopup.GiftsPack = productsPack;
                // The popup delay is forced to 0.5 s for this opening and restored to the cached
                // value in the close callback.
                rewardPopup.delay = .5f;
                rewardPopup.OpenPopup((callbackParams) =>
                {
                    rewardPopup.delay = cachedDelay;
                },
                true);
            }

            // Fires right away, before the animation callback starts the quest.
            EventManager.Notify<Assets.Scripts.Quests.EventSystem.IQuestHandler>(x => x.CompleteQuest(element.Quest));
        }
    }

    /// <summary>
    /// Opens the reward tooltip at the row's anchor when its group has a reward pack.
    /// </summary>
    public virtual void OnButtonShowReward(UIQuestElement element)
    {
        Products.ProductsPack productsPack = null;
        if (element.GetQuestGroup() != null)
            productsPack = element.GetQuestGroup().GetRewardPack();

        if (productsPack)
        {
            UIRewardTooltipPopup rewardTooltipPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>("RewardTooltip");
            rewardTooltipPopup.SetData(productsPack.Products, element.rewardTooltipPosition.position);
            rewardTooltipPopup.OpenPopup();
        }
    }

    public virtual void OnSpeedUpButton(UIQuestElement element)
    {
        // A successful skip refreshes the row and closes the journal; a failed one opens the bank
        // popup with this tab's analytics source.
        bool timerSkiped = element.Quest.SkipTimer();
        if (timerSkiped)
        {
            element.UpdateElement();
            parentWindow.CloseWindow();
        }
        else
        {
            UIBankPopup bankPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
            bankPopup.OpenPopup(buySourceTypeId, buySourceId, buySourceId.key, x => { });
        }
    }

    /// <summary>
    /// Finishing runs the connection and scene gates but no price check.
    /// </summary>
    public virtual void OnButtonFinish(UIQuestElement element)
    {
        if (NextDayWithNoConnectionCheck(element))
        {
            return;
        }


        if (WrongSceneCheck(element))
        {
            return;
        }

        parentWindow.BlockInput();
        element.Quest.Complete();
        MonoSingleton<UIMainController>.Instance.AutoCloseAllWindow();
    }

    /// <summary>
    /// Completes without the connection or scene gates.
    /// </summary>
    public virtual void OnButtonForceFinish(UIQuestElement element)
    {
        parentWindow.BlockInput();
        element.Quest.Complete();
        MonoSingleton<UIMainController>.Instance.AutoCloseAllWindow();
    }

    public virtual void OnPlayButtonClick()
    {
        parentWindow.CloseWindow();
    }

    public void OpenComingSoonPopup(string tabName)
    {
        MonoSingleton<UIMainController>.Instance.GetWindow<UIComingSoonPopup>("ComingSoonPopup")
            .SetDataJournalTab(tabName)
            .OpenWindow();
    }

    protected bool NextDayWithNoConnectionCheck(UIQuestElement element)
    {
        // Quests whose finish list contains NEXTDAY need a connection; when offline, a service
        // popup is shown and true is returned so the caller stops.
        if (element.Quest.QuestsOnFinish.Contains("NEXTDAY") && !ConnectionUtility.IsConnected())
        {
            var servicePopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIServicePopup>("ServicePopup");

            servicePopup.OpenPopup(null, Language.Get("NextChapter.LostConnection", "Journal"), Language.Get("LostConnectionPopup.OK", "Common"));
            return true;
        }
        return false;
    }

    protected bool WrongSceneCheck(UIQuestElement element)
    {
        string sceneName = element.Quest.GetCurrentPack().locationID;
        // The pack's location must match the loaded main scene; otherwise a popup offers to switch
        // scenes, and true is returned whichever button is pressed, so the action does not run in
        // this call.
        if(sceneName != MonoSingleton<SceneLoader>.Instance.MainSceneSettings.sceneName)
        {
            string title;
            string acceptButton;
            string cancelButton;

            title = Language.Get("ChangeScene.Title", "Common");
            acceptButton = Language.Get("LostConnectionPopup.OK", "Common");
            cancelButton = Language.Get("Cancel", "Common");

            var servicePopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIServicePopup>("ServicePopup");

            Action<PopupCallbackParameters> callback = (PopupCallbackParameters callbackParameters) =>
            {
                if(callbackParameters.CallbackType == PopupCallbackType.Accepted)
                {
                    MonoSingleton<SceneLoader>.Instance.ChangeMainScene(sceneName);
                }
            };
            servicePopup.OpenPopup(callback, title, acceptButton, cancelButton);

            return true;
        }

        return false;
    }
}
