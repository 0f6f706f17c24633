/*
 * Tournament notification that shows a "+N" score gain. UpdateScore measures the gain since
 * LastScores, on either the individual or the total score, and queues a named popup window. When
 * that window reports it has opened, SendScoreObject closes it straight away, fires the AddScore
 * animator trigger and moves LastScores up to the current score. OnDestroy detaches from that
 * window and then dequeues or closes it.
 */
using Tournaments.Network;
using TMPro;
using UnityEngine;

namespace InGameEvents
{
    public class UIChipTournamentNotification : UITournamentNotification
    {
        /// <summary>
        /// True measures the gain on IndividualScore, false on Scores.
        /// </summary>
        [SerializeField]
        private bool _byIndividualScore;

        [SerializeField]
        private TextMeshProUGUI _scoreText;

        [SerializeField]
        private Animator _scoreAnimator;

        [SerializeField]
        private string _flyObjectPopup;

        private int _collected;
        private UIPopupWindow _animationWindow;

        public override void UpdateScore()
        {
            base.UpdateScore();

            // Only tournament items get the gain animation; any other item stops after the base
            // update.
            TournamentEventItem tournement = m_Item as TournamentEventItem;
            if (tournement == null)
            {
                return;
            }

            if (_byIndividualScore)
            {
                // LastScores moves only once the window opens, so a second call before then
                // measures from the same baseline again. For example, Scores 45 over LastScores 40
                // gives +5 both times, not +10.
                _collected = m_TournamentPart.IndividualScore - m_TournamentPart.LastScores;
            }
            else
            {
                _collected = m_TournamentPart.Scores - m_TournamentPart.LastScores;
            }

            PlayAddScoreAnimation(_collected);
        }

        protected void PlayAddScoreAnimation(int score)
        {
            // A zero or negative gain shows nothing and leaves the window alone.
            if (score <= 0)
            {
                return;
            }

            _scoreText.text = $"+{score}";
            _animationWindow = UIMainController.Instance.GetWindow<UIPopupWindow>(_flyObjectPopup);
            // Removing before adding keeps a single subscription when several gains arrive before
            // the window opens.
            _animationWindow.OnCurrentWindowState -= SendScoreObject;
            _animationWindow.OnCurrentWindowState += SendScoreObject;

            // If the window is already visible it is not queued a second time.
            if (!_animationWindow.IsWindowVisible())
            {
                _animationWindow.OpenWindowInQueue();
            }
        }

        protected void SendScoreObject(UIBaseWindow.WindowState state)
        {
            if (state == UIBaseWindow.WindowState.opened)
            {
                // Detaches before closing, so the next gain subscribes afresh.
                _animationWindow.OnCurrentWindowState -= SendScoreObject;
                _animationWindow.ClosePopupAccepted();

                if (_scoreAnimator != null)
                {
                    _scoreAnimator.SetTrigger("AddScore");
                }

                // LastScores is synced with the score the delta is measured on (individual or
                // total), so the next delta starts from this point.
                m_TournamentPart.LastScores = _byIndividualScore ? m_TournamentPart.IndividualScore : m_TournamentPart.Scores;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Nothing to clean up if no gain was ever shown.
            if (_animationWindow == null)
            {
                return;
            }

            // A window not yet shown would otherwise call this destroyed notification's handler
            // when it opens.
            if (!_animationWindow.IsWindowVisible())
            {
                _animationWindow.OnCurrentWindowState -= SendScoreObject;
            }

            // When no state callbacks remain, the window is removed from the UI queue.
            if (_animationWindow.IsStateCallbackNull())
            {
                UIMainController.Instance.RemoveWindowFromQueue(_animationWindow);
            }

            if (_animationWindow.IsWindowVisible())
            {
                _animationWindow.ClosePopupAccepted();
            }
        }
    }
}
