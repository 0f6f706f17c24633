/*
 * Defines the events an analytics backend must accept. AnalyticsController collects every
 * component implementing it on its own GameObject once at Start, then forwards each tracked event
 * to all of them in array order, and only while analytics is ready. Some events arrive as fixed
 * sequences, which an implementation may rely on.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Match3Engine;

namespace DevToDev
{
    /// <summary>
    /// Contract for one analytics backend; AnalyticsController calls each method on every attached
    /// implementation.
    /// </summary>
    public interface IAnalyticsSystem
    {
        /// <summary>
        /// Every backend receives AccountEntered before any backend receives GameStarted.
        /// </summary>
        void GameStarted();
        /// <summary>
        /// At game start isFB reflects the current Facebook sign-in. A newly created account is
        /// always reported with false.
        /// </summary>
        void AccountEntered(string userID, bool isFB);
        void GameLoaded();
        void SynchronizationDisplayed();
        void ProfileBeforeSynchronization(int coinsNumberBefore);
        void ProfileAfterSynchronization(int coinsNumberAfter);
        /// <summary>
        /// Not called by AnalyticsController; coin spending reaches backends only through
        /// ProgressionEndLevel.
        /// </summary>
        void SpentCoins(int levelID, int coinsSpentCount);
        /// <summary>
        /// The controller passes the last completed level from game progress. For example, it
        /// passes 12 while level 13 is being played.
        /// </summary>
        void EarnCoins(int levelID, int coinsEarnedCount, string earnIn);
        void EarnLives(int levelID, int livesEarnedCount, string earnIn);
        void SpecialOfferPurchase(GameSpecialOffer gameSpecialOffer);
        void BuildingCustomized(string buildingName, string name);

        #region SYNCHRONIZATION
        void SyncLowerLevelSelected();
        void SyncHigherLevelSelected();
        void SyncHigherCoinsSelected();
        void SyncLowerCoinsSelected();
        void MismatchLowerLevelSelected();
        void MismatchHigherLevelSelected();
        void MismatchHigherCoinsSelected();
        void MismatchLowerCoinsSelected();
        #endregion SYNCHRONIZATION

        #region LEVEL
        void PlayLevel(TrackLevelData data);
        /// <summary>
        /// The same backend then receives ProgressionStartLevel with this loaded level's id and
        /// type.
        /// </summary>
        void LevelLoaded(int levelID, string key);
        /// <summary>
        /// At the end of a level, each backend receives LevelComplete, LevelEndDifficulty,
        /// LevelEndInventory and ProgressionEndLevel in that order with the same data before the
        /// next backend is called.
        /// </summary>
        void LevelComplete(TrackLevelData data);
        void LevelEndDifficulty(TrackLevelData data);
        void LevelEndInventory(TrackLevelData data);
        void LevelEndMonetization(int levelID, string key, int IAPCount, int transactionAmount);
        #endregion LEVEL

        void ProgressionStartLevel(int levelID, Match3Type type);
        /// <summary>
        /// complete is true when the level was not failed; coin counts are those earned and spent
        /// within that level.
        /// </summary>
        void ProgressionEndLevel(int levelID, Match3Type type, bool complete, int coinsEarned, int coinsSpent);

        #region BOOSTERS
        void UseBoosters(TrackLevelData data);
        #endregion BOOSTERS

        #region IAP
        /// <summary>
        /// purchaseKey receives the purchase name; the ISO code is the currency of price.
        /// </summary>
        void BuyIAP(float price, string purchaseKey, string ISOCode, string transactionID);
        void TrackFBPurchase(string key, bool testing, string paymentId, float price);
        #endregion IAP

        #region QUEST
        void PlayQuest(int questID);
        /// <summary>
        /// Quest ids arrive as strings here, while PlayQuest and CustomizeQuest take ints.
        /// </summary>
        void CompleteQuest(string questID);
        void CustomizeQuest(int questID, int choiseItemID);
        #endregion QUEST

        #region LOCATION
        /// <summary>
        /// As with EarnCoins, levelID is the last completed level, not the level currently being
        /// played.
        /// </summary>
        void LocationUnlocked(int levelID, string locationID);
        #endregion LOCATION

        #region MONETIZATION
        void TrackUseReturnLizard(int lostLizardDealPrice);
        void TrackUseTurnsRefill(int packageIndex, int price);
        #endregion MONETIZATION

        #region REWARDED VIDEO
        void RewardedVideo(AdvertisementSource adsSource, PlayType playType, ShowResult result);
        /// <summary>
        /// Both ad rewards are tagged with the last completed level.
        /// </summary>
        void WatchAdForCoins(int levelID);
        void WatchAdForLife(int levelID);
        #endregion REWARDED VIDEO

        #region SOCIAL
        void ConnectToFacebookAtStart();
        void ConnectToFacebook(int levelID);
        /// <summary>
        /// On the same backend this is always followed by exactly one of the two ask-for-lives
        /// counts, chosen by whether all friends were picked.
        /// </summary>
        void AskForLivesUsed();
        void AskForLivesFriendsSelected(int numberOfFriends);
        void AskForLivesAllFriends(int numberOfFriends);
        /// <summary>
        /// This follows the AskForLivesUsed pattern: the used event comes first, then either the
        /// selected count or the all-friends count.
        /// </summary>
        void SendLivesUsed();
        void SendLivesFriendsSelected(int numberOfFriends);
        void SendLivesAllFriends(int numberOfFriends);
        /// <summary>
        /// This follows the same pattern: the used event, then exactly one of InviteFriendsSelected
        /// or InviteAllFriends.
        /// </summary>
        void InviteFriendsUsed();
        void InviteFriendsSelected(int numberOfFriends);
        void InviteAllFriends(int numberOfFriends);
        void RateApp();

        void BusinessBuild(string name);
        void BusinessBuy(string name);
        void BusinessAction(string name);

        #endregion SOCIAL
        void TutorialEnded();

        void DayRetention(int day);
    }
}
