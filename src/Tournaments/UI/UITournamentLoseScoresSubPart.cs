/*
 * Opens a tournament scores window when a match-3 level ends by quitting, by the lizards running
 * away, by an unshuffle finish or by running out of moves. The label follows the current score
 * through its change event. OpenWindow does nothing when that score is 0, so all four level-end
 * events share one guard.
 */
using UnityEngine;
using Tournaments.Match3;
using TMPro;
using DG.Tweening;

namespace Tournaments.UI {
    public class UITournamentLoseScoresSubPart : UIEventWindow {

        [SerializeField]
        protected TMP_Text  m_ScoresLabel;       

        protected TournamentEventItem           m_TournamentItem;
        protected TournamentMatch3TaskLogicPart m_Match3Part; 

        public UITournamentLoseScoresSubPart() {
        
        }

        public override void Init(InGameEvents.CompositeEventItem item) {
            base.Init(item);
            m_TournamentItem = (TournamentEventItem)item;
            m_Match3Part = m_TournamentItem.GetPart<TournamentMatch3TaskLogicPart>();

            m_Match3Part.CurrentScores.OnValueChanged.AddListener(OnScoresChanged);

            m_Match3Part.OnQuitLevel += OpenWindow;
            m_Match3Part.OnLizzardsRunAway += OpenWindow;
            m_Match3Part.OnUnshuffleFinishLevel += OpenWindow;
            m_Match3Part.OnNoMovesRoutine += OpenWindow;
        }

        public override void OpenWindow() {
            // With no points scored this level, the window is not shown at all.
            if(m_Match3Part.CurrentScores.Value == 0) {
                return;
            }
            base.OpenWindow();
        }

        /// <summary>
        /// Undoes the listener and the four subscriptions made in Init so the match-3 part holds no
        /// handlers on this destroyed window.
        /// </summary>
        private void OnDestroy() {
            m_Match3Part.CurrentScores.OnValueChanged.RemoveListener(OnScoresChanged);

            m_Match3Part.OnQuitLevel -= OpenWindow;
            m_Match3Part.OnLizzardsRunAway -= OpenWindow;
            m_Match3Part.OnUnshuffleFinishLevel -= OpenWindow;
            m_Match3Part.OnNoMovesRoutine -= OpenWindow;
        }

        protected virtual void OnScoresChanged(int prevScores, int newScores) {
            m_ScoresLabel.text = newScores.ToString();
        }
    }
}
