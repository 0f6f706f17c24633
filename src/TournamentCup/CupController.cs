/*
 * Manages tournament cup progress kept as CupData entries in the stored progress list, measured
 * against the CupSettings items that give each rank's required points and reward pack. AddPoints
 * accumulates points, promotes ranks, and fires analytics and the cup popup. GetNextCupReward and
 * ReceiveReward hand out pending rewards one at a time by advancing rewardsReceived.
 * GetCupProgress and GetCupProgressBeforeRewardReceive turn stored data into CupProgress for
 * display. The rank cap of 3 is repeated as a local constant in two methods.
 */
using Assets.Scripts.Core;
using System.Collections.Generic;
using Products;

namespace TournamentCup
{
    /// <summary>
    /// A pending reward. rank is 1-based, and pack comes from ranks[rank - 1].
    /// </summary>
    public class CupReward
    {
        public string cupId;
        public int rank;
        public ProductsPack pack;
    }

    public class CupController
    {
        private CupSettings _settings;

        public CupController(CupSettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// While ranks exceed claimed rewards, reports a full bar at the first unclaimed rank, so
        /// the view shows the cup as it stood before that claim. For example, rank 2 with 0 rewards
        /// received gives rank 1 and collected = required = ranks[0].requiredPoints.
        /// </summary>
        public CupProgress GetCupProgressBeforeRewardReceive(string id)
        {
            var cupData = GetCupDataById(id);
            var cupItem = GetCupItemById(id);

            if (cupData != null && cupData.rank > cupData.rewardsReceived)
            {
                int achievedRank = cupData.rewardsReceived;
                int rank = achievedRank + 1;
                int requiredPoints = cupItem.ranks[achievedRank].requiredPoints;

                return new CupProgress
                {
                    collectedPoints = requiredPoints,
                    requiredPoints = requiredPoints,
                    rank = rank,
                    totalPoints = cupData.totalPoints
                };
            }

            return GetCupProgress(id);
        }

        public CupProgress GetCupProgress(string id)
        {
            // Same value as CupSettings.MAX_RANK.
            int maxRank = 3;
            var cupData = GetCupDataById(id);
            var cupItem = GetCupItemById(id);

            // At the cap, the bar is full using the last rank's requirement, ranks[2]; leftover
            // points are not shown.
            if (cupData != null && cupData.rank >= maxRank)
            {
                int requiredPoints = cupItem.ranks[maxRank - 1].requiredPoints;

                return new CupProgress
                {
                    collectedPoints = requiredPoints,
                    requiredPoints = requiredPoints,
                    rank = maxRank,
                    totalPoints = cupData.totalPoints
                };
            }

            // Below the cap, shows points inside the current rank against that rank's requirement.
            if (cupData != null)
            {
                return new CupProgress
                {
                    collectedPoints = cupData.points,
                    requiredPoints = cupItem.ranks[cupData.rank].requiredPoints,
                    rank = cupData.rank,
                    totalPoints = cupData.totalPoints
                };
            }

            // A cup with no stored data reads as zero points at rank 0, with rank 0's requirement.
            return new CupProgress
            {
                requiredPoints = cupItem.ranks[0].requiredPoints,
            };
        }

        /// <summary>
        /// Scans stored cups in order and returns the lowest unclaimed reward of the first cup with
        /// one. For example, rank 3 with 1 reward received gives ranks[1].pack as rank 2. Returns
        /// null when nothing is pending.
        /// </summary>
        public CupReward GetNextCupReward()
        {
            var cups = MonoSingleton<StorageController>.Instance.Progress.cups;

            for (int i = 0; i < cups.Count; i++)
            {
                var cupData = cups[i];

                if (cupData.rank > cupData.rewardsReceived)
                {
                    int rewardIndex = cupData.rewardsReceived;
                    var cupItem = GetCupItemById(cupData.id);
                    ProductsPack pack = cupItem.ranks[rewardIndex].pack;

                    return new CupReward
                    {
                        cupId = cupData.id,
                        rank = rewardIndex + 1,
                        pack = pack
                    };
                }
            }

            return null;
        }

        public void ReceiveReward(CupReward reward)
        {
            // Expects a reward from GetNextCupReward, whose cup has stored data. Setting
            // rewardsReceived to its rank makes the next GetNextCupReward call return the
            // following reward.
            var cup = GetCupDataById(reward.cupId);
            cup.rewardsReceived = reward.rank;
            TrackRewardReceived(reward.cupId);
        }

        public void ClearCupProgress(string id)
        {
            var cups = MonoSingleton<StorageController>.Instance.Progress.cups;
            // Removes every entry with this id, so the cup reads as unstarted afterwards.
            cups.RemoveAll(x => x.id == id);
        }

        public int GetTotalPoints(string id)
        {
            var cupData = GetCupDataById(id);
            return cupData == null ? 0 : cupData.totalPoints;
        }

        public void AddPoints(string id, int pointsToAdd)
        {
            var cupData = GetCupDataById(id);
            var cupItem = GetCupItemById(id);

            if (cupData == null)
            {
                // The first points for a cup create its stored entry.
                cupData = new CupData { id = id };
                var progress = MonoSingleton<StorageController>.Instance.Progress;
                progress.cups.Add(cupData);
            }

            // Evaluated before adding, so it is true only when the lifetime total was still zero.
            bool receivedFirstPoints = cupData.totalPoints == 0 && pointsToAdd > 0;
            // points holds the remainder inside the current rank; totalPoints is the lifetime sum.
            cupData.points += pointsToAdd;
            cupData.totalPoints += pointsToAdd;
            bool receivedRank = false;

            const int maxRank = 3;

            // Overflow carries across ranks. With requirements 100/200/300 at rank 0 with 50
            // points, adding 280 gives 330, then rank 1 with 230, then rank 2 with 30. At rank 3,
            // points keep accumulating.
            while (cupData.rank < maxRank && cupData.points >= cupItem.ranks[cupData.rank].requiredPoints)
            {
                cupData.points -= cupItem.ranks[cupData.rank].requiredPoints;
                cupData.rank++;
                receivedRank = true;
            }

            if (receivedFirstPoints)
            {
                TrackFirstPointsReceived(id);
            }

            if (receivedRank)
            {
                TrackNewRankReceived(id);
            }

            // The popup opens once even when both events happen in one call.
            if (receivedFirstPoints || receivedRank)
            {
                OpenTournamentCupPopup();
            }
        }

        public List<string> GetIds()
        {
            var ids = new List<string>();

            // Ids follow settings order, which the cup popup uses to assign cups to slots.
            for (int i = 0; i < _settings.items.Count; i++)
            {
                ids.Add(_settings.items[i].id);
            }

            return ids;
        }

        /// <summary>
        /// Returns null when no item has this id.
        /// </summary>
        public CupItem GetCupItemById(string id)
        {
            return _settings.items.Find(x => x.id == id);
        }

        private void TrackFirstPointsReceived(string cupId)
        {
            // Each tracker reports progress after the change has been applied.
            var cupProgress = GetCupProgress(cupId);
            var dto = new DTOTrackProfile("Cup_received", cupId, cupProgress);

            MonoSingleton<AnalyticsController>.Instance.Call<IProfileHandler>(x => x.TrackProfile(dto));
        }

        private void TrackNewRankReceived(string cupId)
        {
            var cupProgress = GetCupProgress(cupId);
            var dto = new DTOTrackProfile("Cup_upgrade", cupId, cupProgress);

            MonoSingleton<AnalyticsController>.Instance.Call<IProfileHandler>(x => x.TrackProfile(dto));
        }

        private void TrackRewardReceived(string cupId)
        {
            var cupProgress = GetCupProgress(cupId);
            var dto = new DTOTrackProfile("Reward_received", cupId, cupProgress);

            MonoSingleton<AnalyticsController>.Instance.Call<IProfileHandler>(x => x.TrackProfile(dto));
        }

        private void OpenTournamentCupPopup()
        {
            var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UITournamentCupPopup>("TournamentCupPopup");
            popup.OpenWindowInQueue();
        }

        private CupData GetCupDataById(string id)
        {
            var cups = MonoSingleton<StorageController>.Instance.Progress.cups;
            return cups.Find(x => x.id == id);
        }
    }
}
