/*
 * Shows the end-of-level tournament window, which counts the day, week and month totals up from
 * their values at level start. Init subscribes to the match-3 part. When a level starts, each
 * total is stored in a ChangingValue whose callback writes its label. When the level completes,
 * the window opens and tweens those values to the current totals. InitScores must run before
 * OpenWindow, because OpenWindow reads the stored start values.
 */
using UnityEngine;
using Tournaments.Match3;
using TMPro;
using DG.Tweening;
using UnityEngine.Events;

namespace Tournaments.UI {
    public class UITournamentCompleteLevelSubPart : UIEventWindow {

        protected TournamentMatch3TaskLogicPart m_Match3Part; 

        [SerializeField]
        protected TMP_Text  currentScores,
                            dayScores,
                            weekScores,
                            monthScores;

        protected TournamentEventItem           m_TournamentItem;
        protected TournamentPart                m_DayPart;
        protected TournamentPart                m_WeekPart;
        protected TournamentPart                m_MonthPart;
        protected ChangingValue<int>            m_DayStartScores;
        protected ChangingValue<int>            m_WeekStartScores;
        protected ChangingValue<int>            m_MonthStartScores;

        public UITournamentCompleteLevelSubPart() {

        }

        public override void Init(InGameEvents.CompositeEventItem  item) {
            base.Init(item);

            m_TournamentItem = (TournamentEventItem) m_Item;

            m_Match3Part = m_TournamentItem.GetPart<TournamentMatch3TaskLogicPart>();
            m_Match3Part.OnCompleteLevel += OpenWindow;
            m_Match3Part.OnStartLevel += InitScores;
            m_DayPart = m_TournamentItem.GetTournamentPartByType(TournamentEventItem.TournamentType.day);
            m_WeekPart= m_TournamentItem.GetTournamentPartByType(TournamentEventItem.TournamentType.week);
            m_MonthPart = m_TournamentItem.GetTournamentPartByType(TournamentEventItem.TournamentType.month);
        }

        /// <summary>
        /// The callbacks ignore the previous value and write only the new one, so each tween step
        /// that changes Value redraws its label.
        /// </summary>
        protected virtual void InitScores() {
            m_DayStartScores = new ChangingValue<int>(m_DayPart.Scores, (prevScores, newScores)=> dayScores.text = newScores.ToString());
            m_WeekStartScores = new ChangingValue<int>(m_WeekPart.Scores, (prevScores, newScores) => weekScores.text = newScores.ToString());
            m_MonthStartScores = new ChangingValue<int>(m_MonthPart.Scores, (prevScores, newScores) => monthScores.text = newScores.ToString());
        }

        /// <summary>
        /// Removes both handlers added in Init so the match-3 part keeps no reference to a
        /// destroyed window.
        /// </summary>
        private void OnDestroy() {
            m_Match3Part.OnCompleteLevel -= OpenWindow;
            m_Match3Part.OnStartLevel -= InitScores;
        }

        public override void OpenWindow() {
            // need check is zero
            // becouse have reset scores after got however event against a firstorder callback onscorechanged
            if(m_DayPart.Scores < m_DayStartScores.Value) {
                // A total below its stored start value means the scores were reset, so counting
                // starts from 0. For example, a start of 500 and a total of 40 animates 0 to 40
                // instead of 500 down to 40.
                m_DayStartScores.Value = 0;
            }
            if (m_WeekPart.Scores < m_WeekStartScores.Value) {
                m_WeekStartScores.Value = 0;
            }
            if (m_MonthPart.Scores < m_MonthStartScores.Value) {
                m_MonthStartScores.Value = 0;
            }

            base.OpenWindow();
            // Shows only the points earned in this level, for example 120 as "+120".
            currentScores.text = "+" + m_Match3Part.CurrentScores.Value.ToString();

            // Joined tweens run all three counters together over 2 seconds, fast at first and
            // slowing sharply near the end.
            var seq = DOTween.Sequence();
            seq.Join(DOTween.To(() => m_DayStartScores.Value , x => m_DayStartScores.Value = x, m_DayPart.Scores, 2f).SetEase(Ease.OutExpo));
            seq.Join(DOTween.To(() => m_WeekStartScores.Value, x => m_WeekStartScores.Value = x, m_WeekPart.Scores, 2f).SetEase(Ease.OutExpo));
            seq.Join(DOTween.To(() => m_MonthStartScores.Value, x => m_MonthStartScores.Value = x, m_MonthPart.Scores, 2f).SetEase(Ease.OutExpo));
            seq.Play();
        }
    }
}
