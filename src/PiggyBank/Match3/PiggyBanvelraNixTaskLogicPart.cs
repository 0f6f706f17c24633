/*
 * Tracks the coin reward and the piggy bank balance around the end of a match-3 level. OnInit
 * caches the event item and its active buy part and creates three observable values. The callback
 * on m_NewBalance writes each value into the item's Balance. SendRewardsBeforeConvert seeds both
 * balances with the stored balance. SendRewardsAfterConvert then adds the coin reward times the
 * current segment's multiplier and, if the bank was not full beforehand, sends two analytics
 * events. FinishLevelRoutine completes the level and waits for the configured window to close.
 */
using Assets.Scripts.Cutscene;
using InGameEvents;
using Match3Level;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PiggyBank.Match3
{
    [NodeGroup("PiggyBank")]
    public class PiggyBanvelraNixTaskLogicPart : CoreTaskLogicEventPart
    {
        [SerializeField]
        protected string m_WindowId;

        protected PiggyBankEventItem m_PiggyBankItem;
        protected PiggyBankBuyIapEventPart m_PiggyBankPart;
        protected UIBaseWindow m_SubPartsContainer;

        protected ChangingValue<int> m_CoinsReward;
        protected ChangingValue<int> m_PrevBalance;
        protected ChangingValue<int> m_NewBalance;

        public ChangingValue<int> CoinsReward => m_CoinsReward;
        public ChangingValue<int> PrevBalance => m_PrevBalance;
        public ChangingValue<int> NewBalance => m_NewBalance;

        /// <summary>
        /// The cast requires EventItem to be a PiggyBankEventItem, and the buy part is fixed here
        /// for the whole level.
        /// </summary>
        public override void OnInit()
        {
            m_PiggyBankItem = (PiggyBankEventItem)EventItem;
            m_PiggyBankPart = m_PiggyBankItem.GetActiveBuyIapPart();

            m_CoinsReward = new ChangingValue<int>(0);
            m_PrevBalance = new ChangingValue<int>(0);
            // The callback ignores the previous value and stores the new one, so assigning
            // m_NewBalance updates the item's stored balance.
            m_NewBalance = new ChangingValue<int>(0, (prevBalance, newBalance) =>
            {
                m_PiggyBankItem.Balance = newBalance;
            });
        }

        public override IEnumerator FinishLevelRoutine()
        {
            m_SubPartsContainer = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseWindow>(m_WindowId);
            CompleteLevel();
            // Unity's object test also ends the wait when no window has m_WindowId or it has been
            // destroyed, so the routine never waits on a missing window.
            yield return new WaitUntil(() => (!m_SubPartsContainer) || m_SubPartsContainer.IsWindowCompletelyClosed());
            yield break;
        }

        public override void SendRewardsBeforeConvert(List<LevelReward> rewards)
        {
            base.SendRewardsBeforeConvert(rewards);

            // Both start from the stored balance, so PrevBalance keeps the pre-reward amount while
            // NewBalance is increased in SendRewardsAfterConvert.
            m_PrevBalance.Value = m_PiggyBankItem.Balance;
            m_NewBalance.Value = m_PiggyBankItem.Balance;
        }

        public override void SendRewardsAfterConvert(List<LevelReward> rewards)
        {
            base.SendRewardsAfterConvert(rewards);

            // Only the first Coins entry is used; without one, the balance and analytics are left
            // untouched.
            var reward = rewards.Find(x => x.type == SoftCurrencyType.Coins);
            if (reward != null)
            {
                // Read before NewBalance is raised, so the check describes the bank before this
                // reward.
                var isFull = m_PiggyBankItem.IsFull;

                m_CoinsReward.Value = reward.count;
                // Example: balance 100, reward 20 coins, multiplier 3 gives a new balance of 100 +
                // 20 * 3 = 160.
                m_NewBalance.Value += m_CoinsReward.Value * m_PiggyBankPart.PiggyBankEventItem.GetCurrentSegment().Multipler;

               
                if (isFull == false)
                {
                    var dto = new DTOSpecialEvent();
                    dto.TaskId = m_PiggyBankItem.id;
                    dto.TaskActionId = "Upgrade";
                    dto.TypeId = MonoSingleton<Match3AnalyiticsController>.Instance.typeId;
                    dto.LevelVer = MonoSingleton<Match3AnalyiticsController>.Instance.levelVersion;
                    dto.LevelVerDate = MonoSingleton<Match3AnalyiticsController>.Instance.levelDateTime;
                    dto.rewards.Add(new DTOSpecialEvent.SReward()
                    {
                        id = "Coins",
                        amount = m_CoinsReward.Value * m_PiggyBankPart.PiggyBankEventItem.GetCurrentSegment().Multipler
                    });
                    // Reports the balance after this level's coins were added.
                    dto.PandaBalanceLevel = m_NewBalance.Value;
                    MonoSingleton<AnalyticsController>.Instance.Call<ISpecialEventHandler>(x => x.SpecialEvent(dto));

                    var toSend = new DTOPiggyBankProgress();
                    toSend.type = EventItem.id;
                    toSend.progress = m_PiggyBankItem.Balance;
                    toSend.timeToEnd = EventItem.EndDate - DateTimeUtils.GetCurrentTime();
                    toSend.isAvailable = m_PiggyBankPart.IsReadyToBuy;
                    toSend.checkpoint_1 = m_PiggyBankPart.CurrentBalance.MinValue;
                    // The cap is reported as MaxValue + 1, the same cap the localized texts show;
                    // MinValue is reported as the first checkpoint.
                    toSend.max_coins = m_PiggyBankPart.CurrentBalance.MaxValue + 1;

                    var dtoPiggyBank = toSend;
                    MonoSingleton<AnalyticsController>.Instance.Call<IPiggyBankHandler>(x => x.PiggyBankProgress(dtoPiggyBank));
                }
            }
        }
    }
}
