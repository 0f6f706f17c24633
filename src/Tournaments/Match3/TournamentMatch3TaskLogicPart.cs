/*
 * Builds a tournament score for one match-3 level attempt from board events: bombs, rainbows,
 * rockets, boosters and leftover moves, each valued from tournamentConstants. It also records the
 * board position of the last action that scored. OnInit creates both ChangingValue holders, so it
 * must run before StartLevel or any handler. On a win, SendRewardsAfterConvert adds winLevelScore
 * and passes the total to the tournament item. On exit, a point popup shows the attempt's score
 * and can reset it for a retry.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using Match3Engine.Explosions;
using Match3Level;
using Products;
using UnityEngine;
using Tournaments.Network;

namespace Tournaments.Match3
{
    [NodeGroup("Tournament")]
    public class TournamentMatch3TaskLogicPart : InGameEvents.CoreTaskLogicEventPart, IBombDestroyHandler,
        IRainbowHandler, IRocketDestroyHandler, ISkipRewardEventHandler, ITryAgainHandler, IBoosterHandler
    {
        protected TournamentEventItem m_TournamentEventItem;
        /// <summary>
        /// Score for the current attempt only; other code reads it through CurrentScores.
        /// </summary>
        protected ChangingValue<int> m_CurrentScores;
        /// <summary>
        /// World position of the last slot that scored. OnBomb(int), OnRainbow(Slot) and
        /// OnSkipReward leave it unchanged.
        /// </summary>
        protected ChangingValue<Vector3> m_SlotPosition;

        [SerializeField]
        protected string pointPopup;

        /// <summary>
        /// Point tables: scoresByBomb is indexed by radius, scoresByRainbow by mix flag, and
        /// scoreByBooster is searched by booster type.
        /// </summary>
        public TournamentConstants tournamentConstants;

        /// <summary>
        /// Added once, only in SendRewardsAfterConvert.
        /// </summary>
        public int winLevelScore;

        public ChangingValue<int> CurrentScores => m_CurrentScores;

        public ChangingValue<Vector3> SlotPosition => m_SlotPosition;

        public override void OnInit()
        {
            // A direct cast, so an event item of any other type throws InvalidCastException here
            // rather than leaving the field null.
            m_TournamentEventItem = (TournamentEventItem)EventItem;
            m_CurrentScores = new ChangingValue<int>(0);
            m_SlotPosition = new ChangingValue<Vector3>(Vector3.zero);
        }

        public override void StartLevel()
        {
            // Reset before base.StartLevel so handlers triggered at start add to a zeroed total.
            m_CurrentScores.Value = 0;
            base.StartLevel();
        }

        public virtual void OnBomb(int radius, IExplosion explosion, Slot slot)
        {
            // The position is set before scoring, on both the mixed and the single-bomb path.
            m_SlotPosition.Value = slot.transform.position;
            if (explosion is MixExplosion)
            {
                MixExplosion mixExplosion = explosion as MixExplosion;
                ExplosionRadius explRadius = mixExplosion.GetExplosionRadius();
                // Mixed bombs score both radii added together, then doubled; e.g. 5 and 8 give
                // (5+8)*2 = 26. Radii must be valid indices into scoresByBomb.
                m_CurrentScores.Value += (tournamentConstants.scoresByBomb[explRadius.radiusA] +
                    tournamentConstants.scoresByBomb[explRadius.radiusB]) * 2;
            }
            else
            {
                // A plain bomb goes to the radius-only overload, so the radius indexes
                // scoresByBomb directly; for example, radius 2 adds scoresByBomb[2].
                OnBomb(radius);
            }
        }

        public virtual void OnBomb(int radius)
        {
            m_CurrentScores.Value += tournamentConstants.scoresByBomb[radius];
        }

        public virtual void OnRainbow(bool isMix, Slot slot)
        {
            m_SlotPosition.Value = slot.transform.position;
            // Index 0 is a plain rainbow and 1 a mixed one; scoresByRainbow needs at least two
            // entries.
            m_CurrentScores.Value += tournamentConstants.scoresByRainbow[(!isMix) ? 0 : 1];
        }

        public virtual void OnRainbow(Slot slot)
        {
            // This overload ignores the slot, adds the plain-rainbow value and leaves SlotPosition
            // as it was.
            m_CurrentScores.Value += tournamentConstants.scoresByRainbow[0];
        }

        public virtual void OnRainbowActivation(Slot slot, List<Slot> activatedSlots)
        {
        }

        public virtual void OnRocket(Slot slot)
        {
            m_SlotPosition.Value = slot.transform.position;
            // Every rocket adds the same flat value, whatever its size.
            m_CurrentScores.Value += tournamentConstants.scoresByRocket;
        }

        public override void SendRewardsAfterConvert(List<LevelReward> rewards)
        {
            // The win bonus is added only on this path and before the total is sent, so losing or
            // quitting never includes it.
            m_CurrentScores.Value += winLevelScore;
            base.SendRewardsAfterConvert(rewards);
            // Runs after the bonus is added, so the tournament receives the full total under the
            // "main_level" source.
            m_TournamentEventItem.AddScores(m_CurrentScores.Value, "main_level");
        }

        public void OnSkipReward()
        {
            // One scoresByLeftMove per remaining move, e.g. 5 moves at 10 gives 50.
            for(int j = 0; j < SessionAssistant.MovesCount; j++)
            {
                m_CurrentScores.Value += tournamentConstants.scoresByLeftMove;
            }
        }

        public bool CanShow()
        {
            // With no popup name or a score of zero, nothing is shown.
            return !string.IsNullOrEmpty(pointPopup) && m_CurrentScores.Value > 0;
        }

        public void Exit(Action tryAgain, Action exit)
        {
            UITournamentPointPoup popup = UIMainController.Instance.GetWindow<UITournamentPointPoup>(pointPopup);
            popup.ScoreText.text = m_CurrentScores.Value.ToString();
            popup.Init(EventItem);
            popup.OpenPopup(x =>
            {
                if (x.CallbackType == PopupCallbackType.Accepted)
                {
                    if (tryAgain != null)
                    {
                        // Accepting try-again drops the points earned this attempt; with no
                        // tryAgain callback nothing is reset.
                        m_CurrentScores.Value = 0;
                        EventHelper.SafeCall(tryAgain);
                    }
                }
            });
        }

        public void UseBooster(BoosterType type, int count, Slot slot)
        {
            if (slot != null)
            {
                m_SlotPosition.Value = slot.transform.position;
            }
            else
            {
                // Without a slot, the position falls back to the zero vector instead of keeping
                // the previous one.
                m_SlotPosition.Value = Vector3.zero;
            }

            // Boosters without an entry score nothing; score is multiplied by count.
            int scoreIndex = tournamentConstants.scoreByBooster.FindIndex((TournamentConstants.BoosterScore x) => x.type == type);
            if (scoreIndex != -1)
            {
                // For example, a booster worth 15 used with count 2 adds 30.
                m_CurrentScores.Value = m_CurrentScores.Value + tournamentConstants.scoreByBooster[scoreIndex].score * count;
            }
        }

        public void BuyBooster(BoosterType type, int count)
        {
        }

        public override bool IsLogicAvailable()
        {
            // Availability depends only on the tournament item being running and active, not on
            // any level key.
            return m_TournamentEventItem.IsRuningAndActive();
        }
    }
}
