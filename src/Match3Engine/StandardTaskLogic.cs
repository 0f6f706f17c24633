/*
 * Drives the player-facing side of a standard match-three level. It shows the task panel before
 * revealing the field, runs the win sequence (sounds, analytics, achievements, leaderboard,
 * progress, completion window), and opens the matching failure window when moves or time run out
 * or the lizard runs away. Coin rewards are recorded twice, by SendRewardsBeforeConvert and then
 * SendRewardsAfterConvert, and FinishLevelRoutine reads both values, so both must run before it
 * for the gain to be right. Booster, bottle and retry events arrive through the engine's
 * event-handler interfaces and are passed on to achievements, audio, the HUD and the session's
 * processing counter.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Match3Engine;

namespace Match3Engine
{
    public class StandardTaskLogic : CoreTaskLogic,
        Match3Engine.Core.EventSystem.IBoosterHandler,
        Match3Engine.Core.EventSystem.IBottleHandler,
        Match3Engine.Core.EventSystem.ITryAgainHandler,
        Match3Engine.Core.EventSystem.IEventHandler
    {

        /// <summary>
        /// Coin count from the rewards before conversion; it also seeds the coin slot of the
        /// collect panel. It keeps its last value until SendRewardsBeforeConvert runs again.
        /// </summary>
        protected int coinsBeforeConvert;
        /// <summary>
        /// Coin count after conversion; FinishLevelRoutine subtracts coinsBeforeConvert from it to
        /// get the gain it passes to the completion window.
        /// </summary>
        protected int coinsAfterConvert;

        private const int MAX_PRIOR = 50;

        public StandardTaskLogic()
        {
            // Sets the inherited priority to 50; ShareTaskLogic sets 25 in the same way.
            m_Prior = MAX_PRIOR;
        }

        public int CoinsAfterConvert
        {
            get
            {
                return coinsAfterConvert;
            }
        }

        public override void StartLevel()
        {
            base.StartLevel();
            HUDController.RefreshBoosterButton();
        }

        public override IEnumerator LevelSetupRoutine()
        {
            int levelNum = LevelLoadController.CurrentLevel;
            MonoSingleton<HUDController>.Instance.ShowTaskPanel(levelNum);            

            // The balance is loaded before its complexity is read, because the complexity picks
            // which task panel window to wait on.
            LevelLoadController.LoadLevelBalance();
            int complexity = LevelLoadController.currLevelBalance.complexity;
            string nameId = complexity == 0 ? "TaskPanel" : "TaskPanel" + complexity;
            UITaskPanelWindow _taskPanelWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UITaskPanelWindow>(nameId);
            // Field display waits until the task panel starts its closing animation. The panel is
            // chosen by balance complexity: 0 uses TaskPanel, 2 uses TaskPanel2.
            yield return new WaitUntil(() => _taskPanelWindow.CurrentState == UIBaseWindow.WindowState.CloseAnimation);

            MonoSingleton<FieldCamera>.Instance.ShowField();             
        }

        public override IEnumerator FinishLevelRoutine()
        {
            // The rewards are read once and used both for the currency analytics and for the
            // completion window.
            List<Match3Level.LevelReward> rewards = SessionAssistant.logic.Rewards;
            // The win sound plays first, then the menu music replaces the level music.
            AudioAssistant.ShotWithFadeMusic("YouWin", 0.5f, 0.5f, 0f);
            AudioAssistant.main.PlayMusic("Menu");

            MonoSingleton<Match3AnalyiticsController>.Instance.OnGetCurrency(rewards);
            // Reports the match as won with the flags true and false; the unshuffle path below
            // passes false and true.
            MonoSingleton<Match3AnalyiticsController>.Instance.EndMatch3(true, false);

            // The level number here comes from GameController rather than
            // LevelLoadController.CurrentLevel, which setup uses; the same number goes to both the
            // achievement and the leaderboard post.
            int lvl = MonoSingleton<GameController>.Instance.GetMatch3Level();
            MonoSingleton<Achievements>.Instance.LevelComleted(lvl);
            SocialServices.PostLevelToLeaderBoard(lvl);

            // Only training and business levels advance an item's progress, and each type uses its
            // own controller.
            if (LevelLoadController.Match3Type == Match3Type.Training)
                MonoSingleton<Training.TrainingController>.Instance.TryIncreaseCurrentTrainingItemProgress();

            if (LevelLoadController.Match3Type == Match3Type.Business)
                MonoSingleton<GameController>.Instance.BuildManager.TryIncreaseCurrentBusinessItemProgress();

            // Whether the session was timed is passed to the completion window along with the
            // rewards and the coin values.
            bool isTimerGame = SessionAssistant.logic.IsTimerSession;
            UILevelCompleteWindow _taskComplete = MonoSingleton<UIMainController>.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");

            // Passes the coin gain from conversion. Example: 100 before and 160 after shows 60.
            _taskComplete.SetData(rewards, coinsBeforeConvert, coinsAfterConvert - coinsBeforeConvert, isTimerGame);
            _taskComplete.OpenWindow();
            yield break;
        }

        public override IEnumerator NoMovesRoutine()
        {
            UIOutOfMovesWindow _noMovesWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIOutOfMovesWindow>("OutOfMoves");
            // The window gets the main tasks and fail count only when the session logic is a
            // CollectLevelLogic; otherwise it opens without that data.
            CollectLevelLogic logic = SessionAssistant.logic as CollectLevelLogic;
            if (logic != null)
            {
                _noMovesWindow.SetData(logic.GetMainTaskList(), logic.FailsCount);
            }
            _noMovesWindow.OpenWindow();
            yield break;
        }

        public override IEnumerator NoTimeRoutine()
        {
            UITimeUpWindow _noMovesWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UITimeUpWindow>("TimeUp");
            // Follows the same pattern as NoMovesRoutine, using the time-up window instead.
            CollectLevelLogic logic = SessionAssistant.logic as CollectLevelLogic;
            if (logic != null)
            {
                _noMovesWindow.SetData(logic.GetMainTaskList(), logic.FailsCount);
            }
            _noMovesWindow.OpenWindow();
            yield break;
        }

        public override IEnumerator LizzardRunAwayRoutine()
        {
            UILizardRunAwayWindow _noMovesWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UILizardRunAwayWindow>("LizardRunAway");
            // Follows the same pattern as NoMovesRoutine, using the lizard run-away window.
            CollectLevelLogic logic = SessionAssistant.logic as CollectLevelLogic;
            if (logic != null)
            {
                _noMovesWindow.SetData(logic.GetMainTaskList(), logic.FailsCount);
            }
            _noMovesWindow.OpenWindow();
            yield break;
        }

        public override IEnumerator UnshuffleFinishLevelRoutine()
        {
            // Reports the match as not won and ends the session before any heart is taken.
            MonoSingleton<Match3AnalyiticsController>.Instance.EndMatch3(false, true);
            SessionAssistant.main.EndSession();
            // A heart is taken first, so the retry window appears only if at least one heart
            // remains afterwards.
            MonoSingleton<GameController>.Instance.TrySubstractHeart();
            if (MonoSingleton<GameController>.Instance.GetHearts() >= 1)
            {
                UITryLevelAgainWindow _window = MonoSingleton<UIMainController>.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
                _window.OpenWindow();
            }
            else
            {
                // With no hearts left, the player leaves the match-three level instead of being
                // offered a retry.
                MonoSingleton<GameController>.Instance.QuitMatch3Level();
            }
            yield break;
        }

        public bool CanShow()
        {
            // Returns true in every case.
            return true;
        }

        public void Exit(System.Action tryAgain, System.Action exit)
        {
            // Always retries when a callback is given; the exit callback is never called.
            if (tryAgain != null)
                tryAgain();
            return;
        }

        public override void QuitLevel()
        {
            UIQuitMatch3Window quitWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuitMatch3Window>("QuitMatch3PopUp");
            // The Unity object check skips all of the steps below, including hiding the field,
            // when no window with that name is found.
            if (quitWindow)
            {
                var logic = (SessionAssistant.logic as CollectLevelLogic);
                // Without a CollectLevelLogic the window still opens, but its old task items are
                // not cleared and no task list is set.
                if (logic != null)
                {
                    // Old task items are removed before filling the window, so reopening does not
                    // duplicate them.
                    foreach (Transform child in quitWindow.TaskItemsContainer)
                        GameObject.Destroy(child.gameObject);
                    quitWindow.SetData(logic.GetMainTaskList());
                }
                quitWindow.OpenWindow();
                // The field is hidden while the quit window is open.
                MonoSingleton<FieldCamera>.Instance.HideField();
            }
        }

        public override void SendRewardsBeforeConvert(List<Match3Level.LevelReward> rewards)
        {
            // A level with no coin reward starts from 0 coins.
            Match3Level.LevelReward reward = rewards.Find(x => x.type == SoftCurrencyType.Coins);
            coinsBeforeConvert = reward != null ? reward.count : 0;
            // Progress is reset before the coin slot is added and filled with the pre-conversion
            // amount.
            HUDController.ResetProgress();
            // Slot 12 in the collect panel shows coins; AddCollectItem later updates it by slot
            // id.
            HUDController.AddSlotToCollectPanel(12);
            HUDController.SetCollectPanelSlotData(12, coinsBeforeConvert);
        }

        public override void SendRewardsAfterConvert(List<Match3Level.LevelReward> rewards)
        {
            Match3Level.LevelReward reward = rewards.Find(x => x.type == SoftCurrencyType.Coins);
            // With no coin entry the value is 0. For example, 100 before conversion and no coin
            // entry after gives a shown gain of 0 - 100 = -100.
            coinsAfterConvert = reward != null ? reward.count : 0;
        }

        public override void AddCollectItem(int slotId, int count)
        {
            // Plays the coin sound only on even counts, halving the sounds, and not when the level
            // is skipped.
            if (count % 2 == 0 && !SessionAssistant.logic.isSkipped)
                AudioAssistant.Shot("CoinsAdd");
            // The slot is set to the given count, not increased by it, so callers pass the running
            // total.
            HUDController.SetCollectPanelSlotData(slotId, count);
        }

        public override void ExplosiveChainEnd(Vector3 pos, int length)
        {
            HUDController.ShowExplosionChainPopup(pos, length);
        }

        public void UseBooster(BoosterType type, int count, Match3Engine.Slot slot)
        {
            // The combined booster is recorded as one use each of Dynamite and Lightning for
            // achievements.
            if (type == BoosterType.DynamiteAndLightning)
            {
                // Each part is tracked through its own call, so the combined type itself is never
                // passed to TrackUseBooster.
                MonoSingleton<Achievements>.Instance.TrackUseBooster(BoosterType.Dynamite);
                MonoSingleton<Achievements>.Instance.TrackUseBooster(BoosterType.Lightning);
            }
            else
            {
                MonoSingleton<Achievements>.Instance.TrackUseBooster(type);
            }                       
        }

        public void BuyBooster(BoosterType type, int count)
        {
        }

        public void OnFill(EnergyBottle bottle)
        {
            AudioAssistant.Shot("FlaskFill");
        }

        public void OnChange(EnergyBottle bottle)
        {
            // The bottle fill ratio is shown as the score.
            HUDController.SetScore(bottle.Liquid / bottle.MaxLiquid);
        }

        public void OnStartFilling(EnergyBottle bottle)
        {
            // Counts an active fill as board processing; OnFinishFilling must balance each call,
            // or processing never returns to zero.
            Match3Engine.SessionAssistant.main.processing++;
        }

        public void OnFinishFilling(EnergyBottle bottle)
        {
            Match3Engine.SessionAssistant.main.processing--;
        }
    }
}
