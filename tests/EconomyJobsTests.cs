using System.Linq;
using Assets.Scripts.Core;
using SdkStandIn;
using UnityEngine;
using UnityEngine.Purchasing.StandIn;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The economy's jobs (lives, bank, daily bonus, rewarded ads), each from the host start to the map on a fresh save, as a player would.</summary>
    public class EconomyJobsTests : GameTest
    {
        static GameController Game => GameController.Instance;
        static UIGameWindow GameUI => UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        static int Coins => Game.GetCurrency(SoftCurrencyType.Coins);

        [Fact]
        public void Lives_ALostLifeShowsItsTimerComesBackOnItAndARefillCostsCoins()
        {
            StartToMap();
            GameSettings settings = ResourceManager.GetGameSettings();
            Assert.Equal(Game.MaxHearts, Game.GetHearts());

            // Full lives: the hearts button shows the lives window.
            GameUI.OnHeartsButtonClick();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LivesPopup"), 300));
            UIMainController.Instance.GetWindow("LivesPopup").CloseWindow();

            // A life lost: the map shows the time to the next one; once the game's clock (the
            // device's UTC time, which a test cannot move) is past the recovery time kept in the
            // save, the life comes back.
            Game.TrySubstractHeart();
            GameStart.RunUntil(() => false, 70);
            Assert.Matches("^(30:00|29:5[0-9])$", GameUI.heartsTimerTextElement.text);
            StorageController.Instance.Progress.NextHeartRecoveryTime -= settings.heartRecoveryTime + 1;
            GameStart.RunUntil(() => false, 5);
            Assert.Equal(Game.MaxHearts, Game.GetHearts());

            // A refill for coins: bought with enough coins, refused (and the bank opened) without.
            Game.TrySubstractHeart();
            GameUI.OnHeartsButtonClick();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("GetMoreLives"), 300));
            int coins = Coins;
            UIMainController.Instance.GetWindow<UIMoreLivesPopUp>("GetMoreLives").BuyMoreButtonAction();
            Assert.Equal(Game.MaxHearts, Game.GetHearts());
            Assert.Equal(coins - settings.oneHeartPrice, Coins);

            Game.TrySubstractHeart();
            Game.TrySpendCoins(Coins - settings.oneHeartPrice + 1);
            GameStart.RunUntil(() => !GameStart.WindowOpen("GetMoreLives"), 300);
            GameUI.OnHeartsButtonClick();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("GetMoreLives"), 300));
            UIMainController.Instance.GetWindow<UIMoreLivesPopUp>("GetMoreLives").BuyMoreButtonAction();
            Assert.Equal(Game.MaxHearts - 1, Game.GetHearts());
            Assert.Equal(settings.oneHeartPrice - 1, Coins);
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("BankPopup"), 300));
        }

        [Fact]
        public void Bank_AnUnpaidPurchaseGrantsNothingAPaidAndVerifiedOneGrantsItsCoinsOnce()
        {
            StartToMap(online: true);

            GameUI.OnCoinsButtonClick();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("BankPopup"), 300));
            UIPackBankPopup bank = UIMainController.Instance.GetWindow<UIPackBankPopup>("BankPopup");
            UIProductBase tile = bank.pages[1].coinsContainer.GetAllItems().Values.Single();
            Assert.Equal("1000", tile.coinsTextElement.text);
            int coins = Coins;

            // The store answers unpaid: the wait screen closes over the bank, and nothing is granted.
            tile.OnButtonClick();
            Assert.True(GameStart.RunUntil(() => !GameStart.WindowOpen("WaitBackground"), 300));
            Assert.True(GameStart.WindowOpen("BankPopup"));
            Assert.Equal(coins, Coins);
            Assert.False(StorageController.Instance.IAPHistory.IsDepositor());

            // Paid, and accepted by the server's purchase check: the coins come once, the purchase is booked.
            Billing.NextPurchasePaid = true;
            Server.AcceptNextPurchase = true;
            tile.OnButtonClick();
            Assert.True(GameStart.RunUntil(() => Coins != coins, 600));
            GameStart.RunUntil(() => false, 60);
            Assert.Equal(coins + 1000, Coins);
            Assert.Equal(1, StorageController.Instance.IAPHistory.GetProductPurchasesCount(tile.Origin));
            Assert.Contains("purchase.verification", Server.Requests);
        }

        [Fact]
        public void DailyBonus_TheFirstMapOfANewDayOffersTheDaysRewardAndGrantsItOnce()
        {
            StartToMap(online: true);
            // A player of the bonus's level who took the first day's reward yesterday (the game's
            // clock is the device's, so the day before is written into the bonus's state).
            DailyBonusController bonus = DailyBonusController.Instance;
            StorageController.Instance.data.progressData.Match3Level = bonus.Settings.minimalLevel;
            bonus.day = 2;
            bonus.index = new System.Collections.Generic.List<int> { 0 };
            bonus.lastTime = DateTimeUtils.GetCurrentTime() - 86400;

            // Back to the map (as from a level): the day's popup opens; taking it grants its coins once.
            SceneLoader.Instance.LoadMainScene();
            Assert.True(GameStart.RunUntil(() => !GameStart.MapUp(), 600));
            Assert.True(GameStart.RunUntil(() => GameStart.MapUp() && GameStart.WindowOpen("DailyBonusPopup"), 1200));
            UIDailyBonusPopup popup = UIMainController.Instance.GetWindow<UIDailyBonusPopup>("DailyBonusPopup");
            int coins = Coins;
            popup.ApplyReward();
            GameStart.RunUntil(() => false, 120);
            popup.ApplyReward();
            bonus.ApplyReward();
            GameStart.RunUntil(() => false, 60);

            Assert.Equal(coins + popup.GiftsPack.Products[0].Count, Coins);
            Assert.Equal(3, bonus.day);
            Assert.False(GameStart.WindowOpen("DailyBonusPopup"));
        }

        [Fact]
        public void RewardedAd_HiddenUntilOneIsReadySkippingGrantsNothingWatchingGrantsThePlacementsRewardOnce()
        {
            StartToMap(online: true);
            // The try-again window's ad button plays the rewarded video (its placement is prefab data).
            var prefab = (UITryLevelAgainWindow)Host.Asset<UIBaseWindow>("UITryLevelAgainWindow");
            prefab.adsButton.placement = "rewardedVideo";
            UITryLevelAgainWindow window = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
            GameObject adButton = window.adsButton.button.gameObject;
            int coins = Coins;

            window.OpenWindow();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TryLevelAgain"), 300));
            Assert.False(adButton.activeSelf);
            window.CloseWindow();
            GameStart.RunUntil(() => false, 60);

            IronSourceStandIn.MakeRewardedVideoReady(AdOutcome.Skipped);
            window.OpenWindow();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TryLevelAgain"), 300));
            Assert.True(adButton.activeSelf);
            window.adsButton.OnShowButtonClick();
            GameStart.RunUntil(() => false, 30);
            Assert.Equal(coins, Coins);

            IronSourceStandIn.MakeRewardedVideoReady();
            window.adsButton.OnShowButtonClick();
            GameStart.RunUntil(() => false, 30);
            window.adsButton.OnShowButtonClick();
            GameStart.RunUntil(() => false, 30);
            var reward = (Products.Product)Ads.AdvertisementManager.Instance.Settings.GetUnit("rewardedVideo").RewardPack.GetBaseProducts()[0];
            Assert.Equal(coins + reward.Count, Coins);
            Assert.False(adButton.activeSelf);
        }
    }
}
