using System.Linq;
using Assets.Scripts.Core;
using SdkStandIn;
using UnityEngine;
using UnityEngine.EventSystems.StandIn;
using UnityEngine.Purchasing.StandIn;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The economy's jobs (lives, bank, daily and return bonus, rewarded ads, special offers, piggy bank), each from the host start to the map on a fresh save, as a player would.</summary>
    public class EconomyJobsTests : GameTest
    {
        static GameController Game => GameController.Instance;
        static UIGameWindow GameUI => UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        static int Coins => Game.GetCurrency(SoftCurrencyType.Coins);

        [Fact]
        public void Lives_ALostLifeShowsItsTimerComesBackOnItAndARefillCostsCoins()
        {
            StartToMap(online: true);
            GameSettings settings = ResourceManager.GetGameSettings();
            Assert.Equal(Game.MaxHearts, Game.GetHearts());

            // Full lives: the hearts button shows the lives window.
            Assert.True(TapOnTheMap("HeartsButton"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LivesPopup"), 300));
            Assert.True(Tap(UIMainController.Instance.GetWindow("LivesPopup"), "Close"));

            // A life lost: the map shows the time to the next one; a refill for coins, bought with enough coins.
            LoseALife();
            GameStart.RunUntil(() => false, 70);
            Assert.Matches("^(30:00|29:5[0-9])$", GameUI.heartsTimerTextElement.text);
            Assert.True(TapOnTheMap("HeartsButton"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("GetMoreLives"), 300));
            int coins = Coins;
            Assert.True(Tap(UIMainController.Instance.GetWindow("GetMoreLives"), settings.oneHeartPrice.ToString()));
            Assert.Equal(Game.MaxHearts, Game.GetHearts());
            Assert.Equal(coins - settings.oneHeartPrice, Coins);

            // Another lost, with too few coins (set in the test build's menu): the refill is refused and the bank opened.
            GameStart.RunUntil(() => !GameStart.WindowOpen("GetMoreLives"), 300);
            LoseALife();
            TownJobsTests.SetInTheTestMenu(SoftCurrencyType.Coins, settings.oneHeartPrice - 1);
            Assert.True(TapOnTheMap("HeartsButton"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("GetMoreLives"), 300));
            Assert.True(Tap(UIMainController.Instance.GetWindow("GetMoreLives"), settings.oneHeartPrice.ToString()));
            Assert.Equal(Game.MaxHearts - 1, Game.GetHearts());
            Assert.Equal(settings.oneHeartPrice - 1, Coins);
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("BankPopup"), 300));

            // Once the game's clock (the device's UTC time, which a test cannot move) is past the recovery time kept in
            // the save, the life comes back.
            StorageController.Instance.Progress.NextHeartRecoveryTime -= settings.heartRecoveryTime + 1;
            GameStart.RunUntil(() => false, 5);
            Assert.Equal(Game.MaxHearts, Game.GetHearts());
        }

        // A life lost as a player loses one: the player's level (level 1, whose goal is colour 0) from the map, a move
        // made, and the game closed; the next start takes the life.
        internal static void LoseALife()
        {
            SettingsJobsTests.StartLevelInATestBuild();
            Match3JobsTests.Settle();
            var (a, b) = Match3JobsTests.FindSwap(matching: true, colour => colour != 0, fromTop: true);
            Match3JobsTests.Swipe(a, b);
            Assert.True(GameStart.RunUntil(() => Game.IsMatch3LevelWasStarted(), 60));
            Relaunch();
        }

        [Fact]
        public void Lives_UnlimitedLivesShowTheirTimeOnTheMapAndRunOutOnTime()
        {
            StartToMap(online: true);
            // An hour of unlimited lives from the bank's pack, paid and accepted by the server's purchase check, with a life lost before.
            LoseALife();
            Assert.True(TapOnTheMap("CoinsButton"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("BankPopup"), 300));
            Billing.NextPurchasePaid = true;
            Server.AcceptNextPurchase = true;
            Assert.True(Pointer.Click(UIMainController.Instance.GetWindow("SpecialPackbank_pack").gameObject));
            Assert.True(GameStart.RunUntil(() => Game.IsInfiniteLives, 600));
            Assert.True(CloseFrontWindowsUntil(() => UIMainController.Instance.GetLastWindow().nameId == "GameUI", 300));
            GameStart.RunUntil(() => false, 70);
            Assert.True(Game.IsInfiniteLives);
            Assert.Equal(Game.MaxHearts, Game.GetHearts());
            Assert.True(GameUI.infinityLivesIcon.gameObject.activeSelf);
            Assert.False(GameUI.heartsCountTextElement.gameObject.activeSelf);
            Assert.Matches("^(60:00|59:5[0-9]|01:00:00|00:59:5[0-9])$", GameUI.heartsTimerTextElement.text);
            // The hearts button shows the lives window with the time they have left.
            Assert.True(TapOnTheMap("HeartsButton"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LivesPopup"), 300));
            var livesPopup = UIMainController.Instance.GetWindow<UILivesPopup>("LivesPopup");
            Assert.Matches("^Unlimited lives: (01:00:00|59:5[0-9]) left$", livesPopup.mainText.text);
            Assert.True(Tap(livesPopup, "Close"));

            // Once the game's clock (the device's) is past their end, kept in the save, they are gone.
            StorageController.Instance.Progress.InfinityLivesFinishTime -= 3600;
            GameStart.RunUntil(() => false, 5);
            Assert.False(Game.IsInfiniteLives);
            Assert.False(GameUI.infinityLivesIcon.gameObject.activeSelf);
            Assert.True(GameUI.heartsCountTextElement.gameObject.activeSelf);
            Assert.Equal(Game.MaxHearts.ToString(), GameUI.heartsCountTextElement.text);
        }

        [Fact]
        public void Bank_ShowsThePlayersCoinsAPackAndTheCoinBundlesAnUnpaidPurchaseGrantsNothingAPaidAndVerifiedOneGrantsItsContentsOnce()
        {
            StartToMap(online: true);

            Assert.True(TapOnTheMap("CoinsButton"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("BankPopup"), 300));
            UIPackBankPopup bank = UIMainController.Instance.GetWindow<UIPackBankPopup>("BankPopup");
            Assert.Equal(Coins.ToString(), bank.coins.text);
            // The server's pack and the coin bundles (without the piggy bank's product), shown on the window's first page.
            UISpecialPack pack = UIMainController.Instance.GetWindow<UISpecialPack>("SpecialPackbank_pack");
            Assert.Same(bank.pages[0].packsLayout.transform, pack.transform.parent);
            Assert.Equal(new[] { "coins_1" }, bank.pages[1].coinsContainer.GetAllItems().Keys);
            UIProductBase tile = bank.pages[1].coinsContainer.GetAllItems()["coins_1"];
            Assert.Equal("1000", tile.coinsTextElement.text);
            foreach (Component shown in new Component[] { pack, tile })
            {
                Assert.True(shown.transform.IsChildOf(bank.pages[0].root.transform));
                Assert.True(shown.gameObject.activeInHierarchy);
            }
            Assert.True(bank.pages[0].root.transform.IsChildOf(bank.transform));
            Assert.False(bank.pages[1].root.activeSelf);
            int coins = Coins;

            // The store answers unpaid: the wait screen closes over the bank, and nothing is granted.
            Assert.True(Pointer.Click(pack.gameObject));
            Assert.True(GameStart.RunUntil(() => !GameStart.WindowOpen("WaitBackground"), 300));
            Assert.True(GameStart.WindowOpen("BankPopup"));
            Assert.Equal(coins, Coins);
            Assert.False(Game.IsInfiniteLives);
            Assert.False(StorageController.Instance.IAPHistory.IsDepositor());

            // Paid, and accepted by the server's purchase check: the coins come once, the purchase is booked.
            Billing.NextPurchasePaid = true;
            Server.AcceptNextPurchase = true;
            Assert.True(Pointer.Click(tile.gameObject));
            Assert.True(GameStart.RunUntil(() => Coins != coins, 600));
            GameStart.RunUntil(() => false, 60);
            Assert.Equal(coins + 1000, Coins);
            Assert.Equal(1, StorageController.Instance.IAPHistory.GetProductPurchasesCount(tile.Origin));
            Assert.Contains("purchase.verification", Server.Requests);

            // The pack, paid and accepted: its coins and its hour of unlimited lives, once; the label follows.
            Billing.NextPurchasePaid = true;
            Server.AcceptNextPurchase = true;
            Assert.True(Pointer.Click(pack.gameObject));
            Assert.True(GameStart.RunUntil(() => Coins != coins + 1000, 600));
            GameStart.RunUntil(() => false, 150);
            Assert.Equal(coins + 1000 + 5000, Coins);
            Assert.True(Game.IsInfiniteLives);
            Assert.Equal(Coins.ToString(), bank.coins.text);
        }

        [Fact]
        public void DailyBonus_ANewPlayersFirstMapOfTheNextDayPlaysTheIntroThatOffersDayOnesRewardAndGrantsItOnce()
        {
            StartToMap(online: true);
            DailyBonusController bonus = DailyBonusController.Instance;
            Assert.Equal(0, bonus.day);
            int coins = Coins;
            // Day 1's popup shows the day's gift and its amount; its Take button grants the coins once.
            UIDailyBonusPopup popup = TakeTheFirstDailyBonus(shown =>
            {
                Assert.Equal("DailyBonus1", shown.PackName);
                var texts = shown.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).ToList();
                Assert.Contains("Day 1", texts);
                Assert.Contains(shown.GiftsPack.Products[0].Count.ToString(), texts);
            });

            Assert.Equal(coins + popup.GiftsPack.Products[0].Count, Coins);
            Assert.Equal(2, bonus.day);
            Assert.False(GameStart.WindowOpen("DailyBonusPopup"));
            Assert.False(Assets.Scripts.Cutscene.ActionManager.Instance.IsRunning);
        }

        // A new player (no bonus taken yet) reaches the bonus's level (the test build's level menu): on a map again (by the
        // signpost), the bonus notes the day. The next day, in the same session (the game's clock is the device's, so the day
        // is taken off the bonus's time, as its Skip 24 Hours does): on a map again, the bonus's intro cut-scene opens day 1's
        // popup (which `shown` reads), and the player taps its Take button.
        internal static UIDailyBonusPopup TakeTheFirstDailyBonus(System.Action<UIDailyBonusPopup> shown = null)
        {
            DailyBonusController bonus = DailyBonusController.Instance;
            SettingsJobsTests.OpenLevelInATestBuild(bonus.Settings.minimalLevel);
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TasksForLevel"), 300));
            Assert.True(Tap(UIMainController.Instance.GetWindow("TasksForLevel"), "Close"));
            BackOnTheMap();
            Assert.True(GameStart.RunUntil(() => bonus.lastTime != 0, 300));
            Assert.False(GameStart.WindowOpen("DailyBonusPopup"));

            bonus.lastTime -= 86400;
            BackOnTheMap();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("DailyBonusPopup"), 1200));
            UIDailyBonusPopup popup = UIMainController.Instance.GetWindow<UIDailyBonusPopup>("DailyBonusPopup");
            shown?.Invoke(popup);
            GameObject take = popup.transform.Find("TakeButton").gameObject;
            Assert.True(Pointer.Click(take));
            GameStart.RunUntil(() => false, 120);
            Pointer.Click(take);
            GameStart.RunUntil(() => false, 60);
            return popup;
        }

        [Fact]
        public void ReturnBonus_BackOnTheMapAfterDaysAwayThePlayerGetsTheGiftForThoseDaysOnce()
        {
            StartToMap(online: true);
            Assert.False(GameStart.WindowOpen("MissingForNDaysPopup"));
            // Last seen four days ago (the game's clock is the device's, so the time is written into the save).
            StorageController.Instance.Progress.MST = DateTimeUtils.GetCurrentTime() - 4 * 86400;
            int coins = Coins;

            BackOnTheMap(() => GameStart.WindowOpen("MissingForNDaysPopup"));
            var popup = UIMainController.Instance.GetWindow<UIMissingForNDaysPopup>("MissingForNDaysPopup");
            Assert.Equal("MissingFor3DaysGifts", popup.PackName);
            Assert.True(Tap(popup, "Claim"));
            GameStart.RunUntil(() => false, 60);
            Assert.Equal(coins + 200, Coins);

            // Back on the map again the same day: no second gift.
            BackOnTheMap();
            GameStart.RunUntil(() => false, 60);
            Assert.False(GameStart.WindowOpen("MissingForNDaysPopup"));
            Assert.Equal(coins + 200, Coins);
        }

        [Fact]
        public void RewardedAd_HiddenUntilOneIsReadySkippingGrantsNothingWatchingGrantsThePlacementsRewardOnce()
        {
            // A level lost (its moves spent, the player gives up) opens the try-again window, whose ad button plays
            // the rewarded video (data: Match3/TryLevelAgain) and, watched, starts the level again.
            Match3JobsTests.StartLevelFromTheMap();
            UITryLevelAgainWindow window = LoseTheLevel();
            GameObject adButton = window.adsButton.button.gameObject;
            int coins = Coins;
            Assert.False(adButton.activeSelf);
            Assert.True(Tap(window, "Try again"));
            Assert.True(GameStart.RunUntil(() => !GameStart.WindowOpen("TryLevelAgain") && Match3Engine.FieldCamera.Instance.IsFieldShown, 1200));

            IronSourceStandIn.MakeRewardedVideoReady(AdOutcome.Skipped);
            LoseTheLevel();
            Assert.True(adButton.activeSelf);
            Assert.True(Tap(window, "Watch a video"));
            GameStart.RunUntil(() => false, 30);
            Assert.Equal(coins, Coins);

            // Watched: its reward once, the button gone, the level started again.
            IronSourceStandIn.MakeRewardedVideoReady();
            Assert.True(Tap(window, "Watch a video"));
            GameStart.RunUntil(() => false, 30);
            var reward = (Products.Product)Ads.AdvertisementManager.Instance.Settings.GetUnit("rewardedVideo").RewardPack.GetBaseProducts()[0];
            Assert.Equal(coins + reward.Count, Coins);
            Assert.False(adButton.activeSelf);
            Assert.True(GameStart.RunUntil(() => !GameStart.WindowOpen("TryLevelAgain") && Match3Engine.FieldCamera.Instance.IsFieldShown, 1200));
        }

        // The level's moves spent and given up: the try-again window.
        static UITryLevelAgainWindow LoseTheLevel()
        {
            Match3JobsTests.SpendTheMoves();
            Assert.True(Tap(UIMainController.Instance.GetWindow("OutOfMoves"), "Give up"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TryLevelAgain"), 300), GameStart.WindowState("TryLevelAgain"));
            return UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
        }

        [Fact]
        public void SpecialOffer_TheServersTimedOfferPopsUpOnTheMapUnpaidGrantsNothingPaidSellsOnceAndItEndsOnTime()
        {
            StartToMap(online: true);
            SpecialOffersController offers = Game.SpecialOffers;
            Assert.True(GameStart.RunUntil(() => offers.HasByKey("coins_offer"), 300));
            SpecialOffer offer = offers.GetByKey("coins_offer");

            // Two levels won from the map reach the offer's level 3: back on the map, once the player has closed the
            // windows in front, its popup is up with its timer (the offer lasts an hour from its load, by the device's
            // clock, which the game reads) and its Buy button.
            Assert.Equal(3, offer.MinLevel);
            WinALevel();
            Assert.False(GameStart.WindowOpen("SpecialOfferPopupcoins_offer"));
            WinALevel();
            Assert.True(CloseFrontWindowsUntil(() => GameStart.WindowOpen("SpecialOfferPopupcoins_offer"), 1200));
            var popup = UIMainController.Instance.GetWindow<UISpecialOfferPopup>("SpecialOfferPopupcoins_offer");
            // Back went to the window drawn in front: the conditional chest's reward that level 2 brings (at the root, over the
            // popups inside the map's window, where the offer's is) was closed first; the offer is in front now.
            Assert.False(GameStart.WindowOpen("ConditionalChestRewardPopup"));
            Assert.Same(popup, UIMainController.Instance.GetLastWindow());
            GameStart.RunUntil(() => false, 60);
            var texts = popup.GetComponentsInChildren<TMPro.TMP_Text>(true).Select(t => t.text).ToList();
            Assert.Matches("^00:59:[0-5][0-9]$", texts.First(t => t.StartsWith("00:")));
            Assert.Contains("Coins sale", texts);
            // No blank text: its description, and how many are left (the offer's limit, 1); its old price (the coins_1 pack's,
            // shown with the discount) beside its new one (the offer's product), each as the store gives it (the stand-in's 0.01 USD); the coins it sells.
            Assert.DoesNotContain("", texts);
            Assert.Contains("Only 1 left!", texts);
            Assert.Equal(2, texts.Count(t => t == "0.01 USD"));
            Assert.Contains(offer.ProductsPack.Products[0].Count.ToString(), texts);
            GameObject buy = popup.transform.Find("BuyButton").gameObject;
            Assert.Equal("Buy", buy.GetComponent<TMPro.TMP_Text>().text);

            // Buying goes to the store, which answers unpaid: nothing is granted, the popup stays.
            int coins = Coins;
            Assert.True(Pointer.Click(buy));
            Assert.True(GameStart.RunUntil(() => !UIMainController.Instance.GetWindow("WaitBackground").IsWindowVisible(), 300));
            Assert.Equal(coins, Coins);
            Assert.False(StorageController.Instance.IAPHistory.IsDepositor());
            Assert.True(GameStart.WindowOpen("SpecialOfferPopupcoins_offer"));
            Assert.Single(Server.Requests, "offers_v3.event");   // the first view, no purchase

            // Paid, and accepted by the server's purchase check: its coins once; the one-time offer is sold out and its popup
            // closes, so a second Buy sells nothing; on the next start it is not shown again.
            Billing.NextPurchasePaid = true;
            Server.AcceptNextPurchase = true;
            Assert.True(Pointer.Click(buy));
            Assert.True(GameStart.RunUntil(() => popup.IsWindowCompletelyClosed(), 600));
            Assert.Equal(coins + offer.ProductsPack.Products[0].Count, Coins);
            Assert.False(Pointer.Click(buy));
            Relaunch();
            Assert.False(CloseFrontWindowsUntil(() => GameStart.WindowOpen("SpecialOfferPopupcoins_offer"), 300));

            // It ends an hour after its first show, kept in the save: once the game's clock (the device's, which a test cannot
            // move) is past that, it is over on the next start, not before.
            offer = Game.SpecialOffers.GetByKey("coins_offer");
            Assert.False(offer.Expired);
            StorageController.Instance.IAPHistory.GetViewedOffers().Single(v => v.Id == offer.Id).FirstShowData -= 3600;
            Relaunch();
            offer = Game.SpecialOffers.GetByKey("coins_offer");
            Assert.True(DateTimeUtils.GetCurrentTime() >= offer.EndTime);
            Assert.True(offer.Expired);
        }

        [Fact]
        public void PiggyBank_AWonLevelsCoinsGoIntoTheBankAndOpeningItGoesThroughTheStore()
        {
            StartToMap(online: true);
            var events = Game.EventController;
            Assert.True(GameStart.RunUntil(() => events.HasEvent("piggy_bank"), 300), "the server's piggy bank was not taken");
            var piggy = (PiggyBank.PiggyBankEventItem)events.GetByKey("piggy_bank");
            Assert.False(piggy.IsStarted());   // it opens from level 4

            // Three levels won from the map reach level 4: back on the map, it starts empty.
            for (int i = 0; i < 3; i++) WinALevel();
            Assert.True(GameStart.RunUntil(piggy.IsStarted, 600));
            Assert.Equal(0, piggy.Balance);

            // A level won from the map: its coins, times the segment's 2, go in. Past the bank's minimum of 10 but
            // short of its 60, it waits on the map; opened from its notification, Buy asks first; declined, nothing is bought.
            WinALevel();
            int balance = piggy.Balance;
            Assert.InRange(balance, 10, 59);
            Assert.True(GameUI.eventNotificationController.TryGetNotification(piggy, out UIEventNotification notice));
            Assert.True(Pointer.Click(notice.gameObject));
            Assert.True(CloseFrontWindowsUntil(() => GameStart.WindowOpen("PiggyBankPopuppiggy_bank"), 1200));
            var popup = UIMainController.Instance.GetWindow<UIPiggyBankPopup>("PiggyBankPopuppiggy_bank");
            Assert.Matches(@"^\d+d \d+h$", popup.timerTextElement.text);
            GameObject buy = popup.buyButton.gameObject;
            Assert.True(buy.transform.IsChildOf(popup.transform));
            Assert.Equal("piggy_buy", popup.buyButton.image.sprite.name);
            Assert.True(Pointer.Click(buy));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("PiggyBankConfirmPopup"), 300));
            UIBaseWindow confirm = UIMainController.Instance.GetWindow("PiggyBankConfirmPopup");
            var confirmTexts = confirm.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).ToList();
            Assert.Equal(new[] { $"Your piggy bank holds {balance} coins. Break it now?", "Yes", "No" }, confirmTexts);
            Assert.True(Pointer.Click(confirm.transform.Find("ConfirmNo").gameObject));
            GameStart.RunUntil(() => false, 60);
            Assert.Equal(balance, piggy.Balance);
            Assert.True(Pointer.Click(popup.transform.Find("CloseButton").gameObject));

            // The next level's coins fill it up to its 60: full, it shows itself on the map, inside the map's window, in front.
            WinALevel();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("PiggyBankPopuppiggy_bank") && UIMainController.Instance.GetLastWindow() == popup, 1200));
            Assert.Equal(60, piggy.Balance);
            Assert.Equal("60", popup.coinsText.text);

            // Breaking it open is a store purchase: unpaid, nothing changes; paid and accepted, its coins come and it empties.
            int coins = Coins;
            Assert.True(Pointer.Click(buy));
            Assert.True(GameStart.RunUntil(() => !GameStart.WindowOpen("WaitBackground"), 300));
            Assert.Equal(coins, Coins);
            Assert.Equal(60, piggy.Balance);
            Billing.NextPurchasePaid = true;
            Server.AcceptNextPurchase = true;
            Assert.True(Pointer.Click(buy));
            Assert.True(GameStart.RunUntil(() => Coins != coins, 600));
            Assert.Equal(coins + 60, Coins);
            Assert.Equal(0, piggy.Balance);
            Assert.True(GameStart.RunUntil(() => !GameStart.WindowOpen("PiggyBankPopuppiggy_bank"), 300));
        }

        // Back on a map, as from another location: the map's signpost loads the other main scene, and the map is up with
        // what then holds (within the given frames).
        static void BackOnTheMap(System.Func<bool> then = null, int frames = 1200)
        {
            Assert.True(Pointer.Click(Object.FindObjectOfType<SceneButton>().gameObject));
            Assert.True(GameStart.RunUntil(() => !GameStart.MapUp(), 600));
            Assert.True(GameStart.RunUntil(() => GameStart.MapUp() && (then == null || then()), frames));
        }

        // The windows in front of the map closed, the next level from its play button, won (the test build's finish
        // button does this), then Continue.
        internal static void WinALevel()
        {
            CloseTheWindowsOverTheMap();
            SettingsJobsTests.StartLevelInATestBuild();
            SettingsJobsTests.Press<FinishLevelButton>();
            // The level's end shows the piggy bank's part once the bank has started, and goes on once it has closed.
            bool piggy = Game.EventController.GetByKey("piggy_bank").IsStarted();
            if (piggy) Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("PiggyBankLevelComplete"), 1800), GameStart.WindowState("PiggyBankLevelComplete"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LevelComplete"), 1800), GameStart.WindowState("LevelComplete"));
            if (piggy) Assert.True(UIMainController.Instance.GetWindow("PiggyBankLevelComplete").IsWindowCompletelyClosed());
            Match3JobsTests.ContinueToTheMap();
        }
    }
}
