using System.Linq;
using Chests;
using ConditionalChestEvent;
using Match3Engine;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The chest events from the server's list: the chest that levels fill, and the conditional chest.</summary>
    public class ChestJobsTests : GameTest
    {
        static UIMainController UI => UIMainController.Instance;

        [Fact]
        public void Chests_AWonLevelFillsTheChestWhichOpensWithItsRewardTheConditionalChestWaitsForItsTwoLevels()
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
            WinTheFirstLevel();
            Assert.True(part.CanGetReward, "the won level did not fill the chest");
            Assert.Equal(1, condition.CurrentLevel);
            Assert.False(condition.CanGetReward);

            // The chest's popup, from its notification: the chest's button opens it and its reward comes.
            var notices = UI.GetWindow<UIGameWindow>("GameUI").eventNotificationController;
            Assert.True(notices.TryGetNotification(chest, out UIEventNotification notice));
            notice.OnSelect();
            Assert.True(BackUntilOpen("ChestEventPopupchest"), "the chest popup did not open");
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            UI.GetWindow<UIChestPopup>("ChestEventPopupchest").GetComponentInChildren<UIAnimatedSendingChest>().Click();
            Assert.True(GameStart.RunUntil(() => !part.CanGetReward, 600), "the chest did not open");
            Assert.Equal(coins + 40, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.True(GameStart.RunUntil(() => !GameStart.WindowOpen("ChestEventPopupchest"), 600), "the chest popup stayed");

            // The conditional chest, one level short: its popup shows it shut, and its chest's button gives nothing.
            Assert.True(notices.TryGetNotification(conditional, out notice));
            notice.OnSelect();
            Assert.True(BackUntilOpen("ConditionalChestPopupconditional_chest"), "the conditional chest popup did not open");
            var shut = UI.GetWindow<UIConditionalChestPopup>("ConditionalChestPopupconditional_chest").GetComponentInChildren<UIAnimatedSendingChest>();
            Assert.True(shut.progressBar.gameObject.activeSelf && !shut.IsOpenButtonOn);
            Assert.Equal(1, condition.CurrentProgress);
            shut.Click();
            GameStart.RunUntil(() => false, 180);
            // (The reward popup in the queue is the collect event's 50 coins, not the chest's 40.)
            Assert.False(condition.CanGetReward);
            Assert.Equal(coins + 40, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.True(conditional.IsAvailable());
        }

        // The window comes in its turn in the game's queue of popups: the player closes with Back the popups
        // that other events opened ahead of it.
        static bool BackUntilOpen(string window)
        {
            for (int back = 0; back < 3 && !GameStart.RunUntil(() => GameStart.WindowOpen(window), 120); back++)
            {
                Input.StandIn.SetKey(KeyCode.Escape, true);
                Host.RunFrame();
                Input.StandIn.SetKey(KeyCode.Escape, false);
            }
            return GameStart.RunUntil(() => GameStart.WindowOpen(window), 120);
        }

        // Level 1 from the map's play button (goal: 3 chips of colour 0, 2 moves), won with one swipe
        // that lines up three of that colour; Continue goes back to the map.
        static void WinTheFirstLevel()
        {
            UI.GetWindow<UIGameWindow>("GameUI").OnStartMatch3ButtonClick();
            Assert.True(BackUntilOpen("TasksForLevel"));
            UI.GetWindow<UIMatch3TaskWindow>("TasksForLevel").StartLevel();
            Assert.True(GameStart.RunUntil(() => FieldCamera.HasInstance && FieldCamera.Instance.IsFieldShown
                && SessionAssistant.main.CanIWait() && !ControlAssistant.IsInputLocked, 1200));
            FieldAssistant f = FieldAssistant.main;
            int w = f.field.width, h = f.field.height;
            int Id(int x, int y) => x < 0 || y < 0 || x >= w || y >= h ? -1 : f.GetSlot(x, y).GetChip().id;
            // A chip of colour 0 moved onto (x, y) from the side (dx, dy) lines up three with its new neighbours.
            bool Lines(int x, int y, int dx, int dy)
            {
                int At(int ax, int ay) => ax == x + dx && ay == y + dy ? -1 : Id(ax, ay);
                return At(x - 1, y) == 0 && (At(x - 2, y) == 0 || At(x + 1, y) == 0) || At(x + 1, y) == 0 && At(x + 2, y) == 0
                    || At(x, y - 1) == 0 && (At(x, y - 2) == 0 || At(x, y + 1) == 0) || At(x, y + 1) == 0 && At(x, y + 2) == 0;
            }
            var swap = (from x in Enumerable.Range(0, w) from y in Enumerable.Range(0, h)
                        from d in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) }
                        where Id(x, y) != 0 && Id(x + d.Item1, y + d.Item2) == 0 && Lines(x, y, d.Item1, d.Item2)
                        select (target: f.GetSlot(x, y), source: f.GetSlot(x + d.Item1, y + d.Item2))).First();
            Vector2 a = Camera.main.WorldToScreenPoint(swap.source.transform.position), b = Camera.main.WorldToScreenPoint(swap.target.transform.position);
            Input.StandIn.TouchDown(0, a);
            Host.RunFrame();
            Input.StandIn.TouchMove(0, b);
            Host.RunFrame();
            Input.StandIn.TouchUp(0, b);
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LevelComplete"), 2400), GameStart.WindowState("LevelComplete"));
            UI.GetWindow<UILevelCompleteWindow>("LevelComplete").ButtonContinueAction();
            Assert.True(GameStart.RunUntil(() => GameStart.MapUp() && !UnityEngine.SceneManagement.SceneManager.GetSceneByName(GameStart.Match3Scene).isLoaded, 1800));
        }
    }
}
