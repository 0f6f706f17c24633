/*
 * Drives an in-game event notification for a team tournament. UpdateScore reads the tournament's
 * champions part, the offline flag and the newly collected score, and UpdateElements uses that
 * part to decide visibility and to pick the localized round label. A positive score gain queues a
 * fly-object popup, and the score animator gets its trigger only when that popup reports Closed.
 * Team join and leave events from the shared teams controller toggle the widget, so Init
 * subscribes to them and OnDestroy unsubscribes. Selecting the widget first requests the champions
 * leaderboard, and the base selection runs only after the reply arrives.
 */
using Teams;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace InGameEvents
{
    public class UIChampionsTournamentNotification : UITournamentWithFlyObjectNotification, ILocalize
    {
        public TextMeshProUGUI scoreText;
        public Animator scoreAnimator;
        public string flyObjectPopup;

        public GameObject roundNameObject;
        public TextMeshProUGUI roundName;

        public GameObject offlineObject;

        public Button button;
        public bool Offline { get; set; }

        public KeySheetPair[] roundsText;
        public KeySheetPair loseText;
        public KeySheetPair delayText;

        /// <summary>
        /// Popup fetched by name in PlayAddScoreAnimation; it is kept so SendScoreObject and
        /// OnDestroy can detach the handler from it and close it.
        /// </summary>
        protected UIPopupWindow animationWindow;
        /// <summary>
        /// Assigned only in UpdateScore; while it is null, UpdateElements and OnSelect return
        /// without doing anything.
        /// </summary>
        ChampionsTournamentPart championsTournamentPart;

        public override void Init(EventItem item)
        {
            base.Init(item);

            // If championsTournamentPart has not been fetched yet, this returns at once and leaves
            // the UI as it is.
            UpdateElements();

            var teamsController = MonoSingleton<GameController>.Instance.TeamsController;
            if (teamsController != null)
            {
                teamsController.OnLeaveTeam += OnLeaveTeam;
                teamsController.OnJoinTeam += OnJoinTeam;
            }
        }

        public override void UpdateScore()
        {
            base.UpdateScore();

            TournamentEventItem endlessTournament = m_Item as TournamentEventItem;
            if (endlessTournament == null)
                return;

            championsTournamentPart = endlessTournament.GetPart<ChampionsTournamentPart>();

            Offline = endlessTournament.Offline;
            // byIndividualScore switches the source from Scores to IndividualScore. The gain is
            // the current total minus LastScores: Scores 120 and LastScores 100 give 20, and a
            // result of 0 or less plays no animation.
            if (byIndividualScore)
            {
                collected = m_TournamentPart.IndividualScore - m_TournamentPart.LastScores;
            }
            else
            {
                collected = m_TournamentPart.Scores - m_TournamentPart.LastScores;
            }

            PlayAddScoreAnimation(collected);
        }

        void OnJoinTeam()
        {
            // The widget is shown first, and UpdateElements may hide it again by the round and
            // team rules.
            gameObject.SetActive(true);
            UpdateElements();
        }

        void OnLeaveTeam()
        {
            gameObject.SetActive(false);
        }

        void UpdateElements()
        {
            if (championsTournamentPart == null)
                return;

            var teamsController = MonoSingleton<GameController>.Instance.TeamsController;
            if (teamsController == null || teamsController.CurrentTeam == null)
            {
                gameObject.SetActive(false);
                return;
            }

            // From round 2 on, the widget stays visible only when TeamExist is exactly 1. Rounds 0
            // and 1 are always shown once a current team exists.
            if (championsTournamentPart.Round > 1 && championsTournamentPart.TeamExist != 1)
            {
                gameObject.SetActive(false);
            }//Hide if player not in team
            else
            {
                gameObject.SetActive(true);
            }//Show in other cases

            // Round is 1-based, so roundIndex is the roundsText index. Round 0 gives -1, which
            // skips the label and hides roundNameObject.
            int roundIndex = championsTournamentPart.Round - 1;
            if (roundName != null && roundIndex > -1 && roundIndex < roundsText.Length)
            {
                // Any positive LoseRound replaces the round name with the lose text.
                if (championsTournamentPart.LoseRound > 0)
                {
                    roundName.text = Language.Get(loseText.key, loseText.sheet);

                }
                else
                {
                    roundName.text = Language.Get(roundsText[roundIndex].key, roundsText[roundIndex].sheet);
                }

                var championsTournamentEventItem = championsTournamentPart.EventItem as ChampionsTournamentEventItem;
                // Checked last, so the delay text overrides both the lose text and the round text
                // once the time is over.
                if (championsTournamentEventItem && championsTournamentEventItem.TimeOver())
                {
                    roundName.text = Language.Get(delayText.key, delayText.sheet);
                }
            }

            if (roundNameObject != null)
            {
                // Offline hides the round name even when a round label was set above.
                roundNameObject.SetActive(!Offline && roundIndex != -1);
            }

            if (offlineObject != null)
            {
                offlineObject.SetActive(Offline);
            }
        }


        protected override void OnUpdateEvent()
        {
            base.OnUpdateEvent();

            UpdateElements();
        }

        public override void OnSelect()
        {
            if (championsTournamentPart == null)
                return;

            // Blocks repeated taps while the request is pending; OnGotLeaderBoard enables the
            // button again.
            button.interactable = false;
            championsTournamentPart.GetChampionsLeaderBoard(OnGotLeaderBoard);
        }

        void OnGotLeaderBoard(Tournaments.Network.ChampionsTournamentLeaderboardData obj)
        {
            button.interactable = true;

            // The base selection runs only after the leaderboard response, whatever data that
            // response carries.
            base.OnSelect();
        }

        protected void PlayAddScoreAnimation(int score)
        {
            if (score <= 0)
                return;

            scoreText.text = score.ToString();

            animationWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIPopupWindow>(flyObjectPopup);
            // Removing before adding keeps a single subscription when scores arrive several times
            // before the popup closes.
            animationWindow.OnCurrentWindowState -= SendScoreObject;
            animationWindow.OnCurrentWindowState += SendScoreObject;

            // The popup is queued only when it is not already showing, so repeated gains do not
            // stack popups, while the text still shows the latest gain.
            if (!animationWindow.IsWindowVisible())
                animationWindow.OpenWindowInQueue();
        }

        protected void SendScoreObject(UIBaseWindow.WindowState state)
        {
            // Only the Closed state matters here. The handler detaches itself, so the trigger
            // fires once per popup cycle.
            if (state == UIBaseWindow.WindowState.Closed)
            {
                animationWindow.OnCurrentWindowState -= SendScoreObject;
                animationWindow.ClosePopupAccepted();

                if (scoreAnimator != null)
                {
                    scoreAnimator.SetTrigger("AddScore");
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The HasInstance check keeps this from reaching the controller when no GameController
            // instance exists.
            if (MonoSingleton<GameController>.HasInstance)
            {
                var teamsController = MonoSingleton<GameController>.Instance.TeamsController;
                if (teamsController != null)
                {
                    teamsController.OnLeaveTeam -= OnLeaveTeam;
                    teamsController.OnJoinTeam -= OnJoinTeam;
                }
            }

            if (animationWindow == null)
                return;

            // A hidden popup loses this handler, and if it then has no callbacks left it is taken
            // out of the queue so it does not open later. A popup that is still visible is closed
            // as accepted.
            if (!animationWindow.IsWindowVisible())
                animationWindow.OnCurrentWindowState -= SendScoreObject;

            if (animationWindow.IsStateCallbackNull())
                MonoSingleton<UIMainController>.Instance.RemoveWindowFromQueue(animationWindow);

            if (animationWindow.IsWindowVisible())
                animationWindow.ClosePopupAccepted();
        }

        public void OnLanguageSwitch()
        {
            // Reapplies the localized round, lose or delay text in the new language.
            UpdateElements();
        }

        protected override int GetSecondsLeft()
        {
            var timeLeft = base.GetSecondsLeft();
            // Falls back to the event item's own countdown when the base value is 0 or negative.
            return timeLeft <= 0 ? m_Item.GetSecondsLeft() : timeLeft;
        }
    }

}
