using Assets.Scripts.Core;
using Chests;
using ConditionalChestEvent;
using UnityEngine.EventSystems.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The chest events from the server's list: the chest that levels fill, and the conditional chest.</summary>
    public class ChestJobsTests : GameTest
    {
        static UIMainController UI => UIMainController.Instance;

        [Fact]
        public void Chests_AWonLevelFillsTheChestWhichOpensWithItsRewardAndTheConditionalChestOpensOnlyAtItsSecondLevel()
        {
            StartToMap(online: true);
            var events = GameController.Instance.EventController;
            var chest = (ChestEventItem)events.GetByKey("chest");
            var conditional = (ConditionalChestEventItem)events.GetByKey("conditional_chest");
            Assert.True(chest.IsStarted() && conditional.IsStarted());
            ChestPart part = chest.GetPart<ChestPart>();
            ConditionalChestPart condition = conditional.GetPart<ConditionalChestPart>();
            Assert.False(part.CanGetReward);

            // The chest fills at every level won; the conditional chest asks for two levels won during its event.
            EventsJobsTests.WinTheFirstLevel();
            Assert.True(part.CanGetReward, "the won level did not fill the chest");
            Assert.Equal(1, condition.CurrentLevel);
            Assert.False(condition.CanGetReward);

            // The chest's popup, from its notification once the player has closed the windows in front of the map (the
            // level's reward, the popups that came after the level): the chest's button opens it and its reward comes.
            var notices = UI.GetWindow<UIGameWindow>("GameUI").eventNotificationController;
            Assert.True(notices.TryGetNotification(chest, out UIEventNotification notice));
            CloseTheWindowsOverTheMap();
            Assert.True(UnityEngine.EventSystems.StandIn.Pointer.Click(notice.gameObject));
            Assert.True(EventsJobsTests.BackUntilOpen("ChestEventPopupchest"), "the chest popup did not open");
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Assert.True(Pointer.Click(UI.GetWindow<UIChestPopup>("ChestEventPopupchest").GetComponentInChildren<UIAnimatedSendingChest>().transform.Find("ChestOpen").gameObject));
            Assert.True(GameStart.RunUntil(() => !part.CanGetReward, 600), "the chest did not open");
            Assert.Equal(coins + 40, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.True(GameStart.RunUntil(() => !GameStart.WindowOpen("ChestEventPopupchest"), 600), "the chest popup stayed");

            // The conditional chest, one level short: its popup shows it shut, and its chest's button gives nothing.
            Assert.True(notices.TryGetNotification(conditional, out notice));
            Assert.True(UnityEngine.EventSystems.StandIn.Pointer.Click(notice.gameObject));
            Assert.True(EventsJobsTests.BackUntilOpen("ConditionalChestPopupconditional_chest"), "the conditional chest popup did not open");
            var shut = UI.GetWindow<UIConditionalChestPopup>("ConditionalChestPopupconditional_chest").GetComponentInChildren<UIAnimatedSendingChest>();
            Assert.True(shut.progressBar.gameObject.activeSelf && !shut.IsOpenButtonOn);
            Assert.Equal(1, condition.CurrentProgress);
            Assert.True(Pointer.Click(shut.gameObject));
            GameStart.RunUntil(() => false, 180);
            Assert.False(condition.CanGetReward);
            Assert.Equal(coins + 40, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.True(conditional.IsAvailable());

            // A second level won (level 2): the condition holds, its popup opens by itself and the chest pays.
            // The player first closes what is still open: the shut chest's popup and the first chest's reward.
            Assert.True(CloseFrontWindowsUntil(() => UI.GetLastWindow(true).nameId == "GameUI", 600));
            Match3JobsTests.WinTheNextLevel();
            Assert.True(condition.CanGetReward);
            Assert.True(EventsJobsTests.BackUntilOpen("ConditionalChestPopupconditional_chest"), "the conditional chest popup did not open");
            var open = UI.GetWindow<UIConditionalChestPopup>("ConditionalChestPopupconditional_chest").GetComponentInChildren<UIAnimatedSendingChest>();
            Assert.True(open.IsOpenButtonOn);
            coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Assert.True(Pointer.Click(open.transform.Find("ConditionalChestOpen").gameObject));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("ConditionalChestRewardPopup"), 600), "the conditional chest's reward did not come");
            Assert.True(Tap(UI.GetWindow("ConditionalChestRewardPopup"), "Claim"));
            Assert.Equal(coins + 40, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            // Its reward taken, the conditional chest's event is over.
            Assert.True(GameStart.RunUntil(() => !conditional.IsAvailable(), 120));
        }
    }
}
