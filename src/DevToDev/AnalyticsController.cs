/*
 * Sends game events to every analytics component on the same GameObject and records some of them
 * with the game server's session tracker. Start collects the IAnalyticsSystem components once. It
 * marks the controller ready only when at least one component exists and the analytics settings do
 * not disable it. Each Track method checks that flag and, if it is set, passes the call to every
 * collected system in array order. Level, quest and IAP events also go to
 * GameServer.Instance.SessionTracker, and most of those are recorded even when analytics is not
 * ready. Level and user identifiers are read from the GameController and UserAccountController
 * singletons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using DevToDev;
using System;
using Assets.Scripts.Core;

namespace DevToDev
{
    public class AnalyticsController : MonoSingleton<AnalyticsController>
    {
        /// <summary>
        /// Filled once in Start from the components on this GameObject, and stays null until then.
        /// No Track method touches it while _analyticsReady is false, so calls made before Start do
        /// not fail here.
        /// </summary>
        IAnalyticsSystem[] _analyticsList;

        /// <summary>
        /// True only after Start has found at least one system and the settings do not set Disable.
        /// While it is false, each forwarding loop below is skipped.
        /// </summary>
        bool _analyticsReady;
        /// <summary>
        /// Checked in TrackGameStarted to skip the account and start reports.
        /// </summary>
        bool _isAccountCreated;
        /// <summary>
        /// Cached length of _analyticsList, which every forwarding loop uses as its bound.
        /// </summary>
        int analyticsCount;
        #region USED_METHODS

        private void Start()
        {
            // GetComponents searches only this GameObject, not its children, so each analytics
            // system must sit on the same object as the controller.
            _analyticsList = GetComponents<IAnalyticsSystem>();          
            analyticsCount = _analyticsList.Length;
            if (analyticsCount > 0)
            {
                _analyticsReady = true;
            }
            // Keeps the controller, and so its collected systems, alive across scene loads, so the
            // ready flag and system list are set up only once.
            DontDestroyOnLoad(gameObject);
            var settings = ResourceManager.GetAnalyticsSettings();
            // The settings check runs after the count check, so a Disable setting wins even when
            // systems are present.
            if (settings.Disable)
            {
                _analyticsReady = false;
            }
        }

        /// <summary>
        /// Sets the user id directly, whether or not analytics is ready, so it also works before
        /// Start has run.
        /// </summary>
        public void SetUserId(string userId)
        {
            Analytics.UserId = userId;
        }

        /// <summary>
        /// Reports account entry, then game start. Each system receives AccountEntered with the
        /// current user id and a flag that is true when Facebook reports a logged-in user. All
        /// systems get AccountEntered before any system gets GameStarted.
        /// </summary>
        public void TrackGameStarted()
        {
            if (_analyticsReady)
            {
                if (_isAccountCreated)
                    return;

                if (Facebook.Unity.FB.IsLoggedIn)
                {
                    for (int i = 0; i < analyticsCount; i++)
                        _analyticsList[i].AccountEntered(UserAccountController.Instance.GetActualUserId(), true);
                }
                else
                {
                    for (int i = 0; i < analyticsCount; i++)
                        _analyticsList[i].AccountEntered(UserAccountController.Instance.GetActualUserId(), false);
                }

                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].GameStarted();
            }
        }

        public void TrackSpecialOfferPurchase(GameSpecialOffer gameSpecialOffer)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].SpecialOfferPurchase(gameSpecialOffer);
            }
        }

        public void TrackGameLoaded()
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].GameLoaded();
            }
        }

        /// <summary>
        /// Always reports the account as not logged in to Facebook, unlike TrackGameStarted, which
        /// checks the Facebook login state.
        /// </summary>
        public void TrackAccountCreated()
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].AccountEntered(GetUserID(), false);
            }
        }

        /// <summary>
        /// The level context sent with earned coins is the last completed level, not the level
        /// being played.
        /// </summary>
        public void TrackCoinsEarn(int count, string earnIn)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].EarnCoins(GetLevelID(), count, earnIn);
            }
        }

        public void TrackLivesEarn(int count, string earnIn)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].EarnLives(GetLevelID(), count, earnIn);
            }
        }

        /// <summary>
        /// The store transactionID goes to the analytics systems. The internalTransactionID goes
        /// only to the back-office event, which is recorded even when analytics is disabled.
        /// </summary>
        public void TrackIAP(IAPProduct iapProduct, float price, string purchaseName, string ISOCode, string transactionID, string internalTransactionID)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].BuyIAP(price, purchaseName, ISOCode, transactionID);
            }
            AddBackOfficeEventTrackIAP(iapProduct, price, purchaseName, internalTransactionID);
        }

        public void TrackSynchronizationDisplayed()
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].SynchronizationDisplayed();
            }
        }

        /// <summary>
        /// Paired with TrackProfileAfterSynchronization: one sends the coin total before a profile
        /// sync is applied and the other the total after.
        /// </summary>
        public void TrackProfileBeforeSynchronization(int coinsNumberBefore)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].ProfileBeforeSynchronization(coinsNumberBefore);
            }
        }

        public void TrackProfileAfterSynchronization(int coinsNumberAfter)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].ProfileAfterSynchronization(coinsNumberAfter);
            }
        }

        public void TrackFBPurchase(string key, bool testing, string paymentId, float price)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].TrackFBPurchase(key, testing, paymentId, price);
            }
        }

        public void TrackSyncLowerLevelSelected()
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].SyncLowerLevelSelected();
            }
        }

        public void TrackSyncHigherLevelSelected()
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].SyncHigherLevelSelected();
            }
        }

        public void TrackSyncHigherCoinsSelected()
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].SyncHigherCoinsSelected();
            }
        }

        public void TrackSyncLowerCoinsSelected()
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].SyncLowerCoinsSelected();
            }
        }

        public void TrackMismatchLowerLevelSelected()
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].MismatchLowerLevelSelected();
            }
        }

        public void TrackMismatchHigherLevelSelected()
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].MismatchHigherLevelSelected();
            }
        }

        public void TrackMismatchHigherCoinsSelected()
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].MismatchHigherCoinsSelected();
            }
        }

        public void TrackMismatchLowerCoinsSelected()
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].MismatchLowerCoinsSelected();
            }
        }

        /// <summary>
        /// Like the other ad and reward methods, this tags the event with the last completed level
        /// from GetLevelID.
        /// </summary>
        public void TrackRewardedVideoForCoins()
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].WatchAdForCoins(GetLevelID());
            }
        }

        public void TrackRewardedVideoForLife()
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].WatchAdForLife(GetLevelID());
            }
        }

        public void TrackUseReturnLizard(int lostLizardDealPrice)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].TrackUseReturnLizard(lostLizardDealPrice);
            }
        }

        public void TrackUseBooster(TrackLevelData data)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].UseBoosters(data);
            }
        }


        public void TrackBuildingCustomized(string buildingName, string name)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].BuildingCustomized(buildingName, name);
            }
        }

        /// <summary>
        /// The session-tracker quest event is inside the ready check, so nothing is recorded for
        /// the game server when analytics is off. Level events below behave differently.
        /// </summary>
        public void TrackQuestComplete(string questID)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                {
                    _analyticsList[i].CompleteQuest(questID);
                }
                GameServer.Instance.SessionTracker.AddQuestProgressEvent(questID, GameServerOfflineEventType.ProgressFinish, 4);
            }
        }

        /// <summary>
        /// data must not be null, because its fields are read for the session-tracker events
        /// outside the ready check. Each system receives four reports per completion, in a fixed
        /// order.
        /// </summary>
        public void TrackLevelComplete(TrackLevelData data)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                {
                    _analyticsList[i].LevelComplete(data);
                    _analyticsList[i].LevelEndDifficulty(data);
                    _analyticsList[i].LevelEndInventory(data);
                    // Success is passed as the inverse of data.failed, together with the coins
                    // earned and spent during the level.
                    _analyticsList[i].ProgressionEndLevel(data.levelId, data.type, !data.failed, data.coinsEarned, data.coinsSpent);
                }
            }
            // Recorded for every completed level, whether it was won or lost, with the level type
            // turned into an id by AnalyticsConstants.
            GameServer.Instance.SessionTracker.AddEvent(GameServerOfflineEventType.FTUETutorialLevelComplete,
                new Dictionary<string, object>() { { "level_type_id", AnalyticsConstants.GetLevelTypeId(data.type) } });
            GameServer.Instance.SessionTracker.AddLevelProgressEvent(GameServerOfflineEventType.ProgressFinish, 4, data.levelId, data);
            // After a win, the next level's start is queued at once. For example, winning level 7
            // records ProgressFinish with 4 for level 7, then ProgressStart with 1 for level 8. A
            // failed level 7 records only the finish event.
            if (!data.failed)
                GameServer.Instance.SessionTracker.AddLevelProgressEvent(GameServerOfflineEventType.ProgressStart, 
                    1, data.levelId + 1, null);
        }

        public void TrackRewardedVideo(AdvertisementSource adsSource, PlayType playType, ShowResult result)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].RewardedVideo(adsSource, playType, result);
            }
        }

        public void TrackUseTurnsRefill(int packageIndex, int price)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].TrackUseTurnsRefill(packageIndex, price);
            }
        }

        public void TrackLevelStartPlay(TrackLevelData data)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].PlayLevel(data);
            }
            // Recorded whether or not analytics is ready. With TrackLevelLoaded's step 3, this
            // gives a level its start events with values 1, 3 and 2 across the load and play
            // calls.
            GameServer.Instance.SessionTracker.AddLevelProgressEvent(GameServerOfflineEventType.ProgressStart, 2, data.levelId, null);
        }

        /// <summary>
        /// Each system gets LevelLoaded and then ProgressionStartLevel. The session-tracker events
        /// that follow are recorded even when analytics is off.
        /// </summary>
        public void TrackLevelLoaded(int levelID, Match3Engine.Match3Type type, string key)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                {
                    _analyticsList[i].LevelLoaded(levelID, key);
                    _analyticsList[i].ProgressionStartLevel(levelID, type);
                }
            }
            // Level 1 has no earlier completion to queue its first start event, so it is added
            // here. Loading level 1 records a start with 1 and then with 3. Any other level
            // records only the start with 3.
            if (levelID == 1)
                GameServer.Instance.SessionTracker.AddLevelProgressEvent(GameServerOfflineEventType.ProgressStart, 1, 1, null);
            GameServer.Instance.SessionTracker.AddLevelProgressEvent(GameServerOfflineEventType.ProgressStart, 
                3, levelID, null);
        }

        public void TrackLocationUnlock(string locationID)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].LocationUnlocked(GetLevelID(), locationID);
            }
        }

        public void TrackFacebookConnectionAtStart()
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].ConnectToFacebookAtStart();
            }
        }

        public void TrackFacebookConnection()
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].ConnectToFacebook(GetLevelID());
            }
        }

        /// <summary>
        /// Each system first gets the generic ask-for-lives report, then exactly one of the
        /// all-friends or selected-friends reports carrying friendsCount. TrackInviteFriends and
        /// TrackSendLives follow the same pattern.
        /// </summary>
        public void TrackAskLives(bool allFriends, int friendsCount)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                {
                    _analyticsList[i].AskForLivesUsed();
                    if (allFriends)
                        _analyticsList[i].AskForLivesAllFriends(friendsCount);
                    else
                        _analyticsList[i].AskForLivesFriendsSelected(friendsCount);
                }
            }
        }

        internal void TrackBuildingSpeedUp(string id, int durationTotal, int v, int skipPrice) { }

        public void TrackInviteFriends(bool allFriends, int friendsCount)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                {
                    _analyticsList[i].InviteFriendsUsed();
                    if (allFriends)
                        _analyticsList[i].InviteAllFriends(friendsCount);
                    else
                        _analyticsList[i].InviteFriendsSelected(friendsCount);
                }
            }
        }

        public void TrackSendLives(bool allFriends, int friendsCount)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                {
                    _analyticsList[i].SendLivesUsed();
                    if (allFriends)
                        _analyticsList[i].SendLivesAllFriends(friendsCount);
                    else
                        _analyticsList[i].SendLivesFriendsSelected(friendsCount);
                }
            }
        }

        public void TrackRateApp()
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].RateApp();
            }
        }

        public void TrackBusinessBuy(string name)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].BusinessBuy(name);
            }
        }

        public void TrackBusinessBuild(string name)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].BusinessBuild(name);
            }
        }

        public void TrackBusinessAction(string name)
        {
            if (_analyticsReady)
            {
                for (int i = 0; i < analyticsCount; i++)
                    _analyticsList[i].BusinessAction(name);
            }
        }
        #endregion USED_METHODS

        /// <summary>
        /// Returns the last completed level from the saved progress. For example, a player on level
        /// 12 who has finished level 11 reports 11.
        /// </summary>
        private int GetLevelID()
        {
            return GameController.Instance.GetProgress().LastLevelCompleted;
        }

        /// <summary>
        /// Used by TrackAccountCreated. TrackGameStarted calls UserAccountController directly
        /// instead.
        /// </summary>
        private string GetUserID()
        {
            return UserAccountController.Instance.GetActualUserId();
        }

        /// <summary>
        /// Records one ProductMovements event for each reward in the purchased product that maps to
        /// a known product id. Rewards whose mapped key is zero or less are skipped, so a purchase
        /// can record no events at all.
        /// </summary>
        void AddBackOfficeEventTrackIAP(IAPProduct iapProduct, float price, string purchaseName, string internalTransactionID)
        {
            // The player's current match-3 level from storage is used only to build key_id.
            var level = StorageController.Instance.data.progressData.Match3Level;
            // A reference product is looked up only for offer products that name a PreviousKey.
            // Its USD price is then reported as product_worth_hc.
            var currentProduct = iapProduct.IsOfferProduct && !string.IsNullOrEmpty(iapProduct.PreviousKey)
                ? IapController.Instance.ProductsStorage.GetItemByProductKey(iapProduct.PreviousKey) : null;
            var hasSpecialOffer = GameController.Instance.SpecialOffers.HasByKey(iapProduct.Key);
            // The special offer with the same key, if present, gives the discount percentage.
            var offer = hasSpecialOffer ? GameController.Instance.SpecialOffers.GetByKey(iapProduct.Key) : null;
            foreach (var iapReward in iapProduct.RewardsList.Rewards)
            {
                var info = AnalyticsConstants.GetProductByReward(iapReward);
                if (info.Key > 0)
                {
                    var productMovementsEventDataKeyValue = new Dictionary<string, object>();
                    productMovementsEventDataKeyValue.Add("movement_source_id",          internalTransactionID);
                    productMovementsEventDataKeyValue.Add("movement_source_type_id",     5);
                    productMovementsEventDataKeyValue.Add("package_id",                  "1");
                    productMovementsEventDataKeyValue.Add("product_action_id",           15);
                    productMovementsEventDataKeyValue.Add("product_count",               iapReward.GetAmount());
                    productMovementsEventDataKeyValue.Add("product_id",                  info.Key.ToString());
                    productMovementsEventDataKeyValue.Add("product_name",                info.Value);
                    productMovementsEventDataKeyValue.Add("offer_id",                    iapProduct.Key);
                    if (offer != null)
                    productMovementsEventDataKeyValue.Add("price_discount_percentage",   offer.Percent);
                    if (currentProduct != null)
                    productMovementsEventDataKeyValue.Add("product_worth_hc",            currentProduct.PriceUSD);
                    // Removes spaces from the product name and appends the level. A reward named
                    // "Gold Coins" bought at level 12 gives "GoldCoins_12".
                    productMovementsEventDataKeyValue.Add("key_id",                      $"{info.Value.Replace(" ", string.Empty)}_{level}");
                    productMovementsEventDataKeyValue.Add("quest_order_id",              1);
                    // The A/B group and variant are added only when A/B data exists. A null
                    // groupId is sent as an empty string so the attribute is always present in
                    // that case.
                    if (StorageController.Instance.data.abData != null)
                    {
                        productMovementsEventDataKeyValue.Add("attribute_name10",        StorageController.Instance.data.abData.groupId ?? string.Empty);
                        productMovementsEventDataKeyValue.Add("attribute_value10",       StorageController.Instance.data.abData.variant);
                    }
                    // Each event gets its own dictionary, so rewards in the same purchase do not
                    // share or overwrite fields.
                    GameServer.Instance.SessionTracker.AddEvent(GameServerOfflineEventType.ProductMovements, productMovementsEventDataKeyValue);
                }
            }
        }

        public struct LevelTrackData
        {
            int levelID; string key; bool failed; int movesLeft; int duration; int attempts; int boostersUsed; int countinuePlayCount;
            int coinsSpent; int coinsEarned;
        }
    }
}
