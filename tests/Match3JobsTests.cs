using System;
using System.Linq;
using Assets.Scripts.Core;
using Match3Engine;
using UnityEngine;
using UnityEngine.EventSystems.StandIn;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A match-3 level played from the town map, as a player would: the play button, the level's goals,
    /// swipes on the board, boosters, and the windows that end the level. Levels 1 and 2 (data:
    /// settings_levels) are 6x6 boards of 4 colours, 2 moves, goal: 3 chips of colour 0 (level 2: colour 1);
    /// levels 4 and 5 and the training track are described where they are played.
    /// </summary>
    public class Match3JobsTests : GameTest
    {
        static UIMainController UI => UIMainController.Instance;

        [Fact]
        public void Levels1And2_SwipesMatchAndCascade_AWinReturnsToTheMapALevelOn()
        {
            // A busy device: the texts' bundle comes in a few frames after the settings bundle has loaded and relabelled
            // the screen. The goals window still reads the bundle's texts: its title and its Play.
            int framesSinceSettings = 0;
            StartToMap(online: true, beforeStart: () => UnityEngine.Networking.StandIn.Requests.Hold("settings_text",
                () => AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings") && ++framesSinceSettings > 2));
            Assert.True(framesSinceSettings > 2);
            PlayFromTheMap(() => Assert.True(TapOnTheMap("Match3Button")), "Level 1");
            var goal = ((CollectLevelLogic)SessionAssistant.logic).TaskList.Single();
            Assert.Equal(0, goal.TargetId);

            // A swipe that lines nothing up: the chips go back and no move is spent.
            var (a, b) = FindSwap(matching: false);
            Chip chipA = a.GetChip(), chipB = b.GetChip();
            Swipe(a, b);
            Settle();
            Assert.Equal(2, SessionAssistant.MovesCount);
            Assert.Same(chipA, a.GetChip());
            Assert.Same(chipB, b.GetChip());

            // Three of the goal's colour: a move spent, the chips collected, the board refilled.
            (a, b) = FindSwap(matching: true, colour => colour == 0);
            Swipe(a, b);
            Assert.True(GameStart.RunUntil(() => SessionAssistant.MovesCount == 1, 60));
            Assert.True(GameStart.RunUntil(() => goal.Collected >= 3, 600));
            Assert.True(GameStart.RunUntil(() => FieldAssistant.main.allSlots.All(s => s.GetChip() != null), 600));

            // The goal met: the level ends (the last move turns into a bomb), the reward is paid.
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LevelComplete"), 1800), GameStart.WindowState("LevelComplete"));
            Assert.True(GameController.Instance.GetCurrency(SoftCurrencyType.Coins) > 300);

            // Continue: back on the map, level 2, saved.
            ContinueToTheMap();
            Assert.Equal(2, GameController.Instance.GetMatch3Level());
            Assert.True(GameStart.RunUntil(() => new LocalStorage().GetLocalSaves()?.progressData.Match3Level == 2, 300));
            Assert.Equal("2", UI.GetWindow<UIGameWindow>("GameUI").levelMatch3TextElement.text); // on the map's play button

            // Level 2, as its tutorial leads the player there: Play on the map, the level's goals,
            // their Play; in the level, a tap on the lit goals ends its tutorial. A swipe of the goal's
            // colour wins it, and the map is a level on again.
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("GameFUE"), 600), GameStart.WindowState("GameFUE"));
            var fue = UI.GetWindow("GameFUE").GetComponentInChildren<UIFUEObjectStartMatch3>();
            Assert.Equal("Collect apples", LevelLoadController.GetLevelTasks(2).Keys.Single());
            TownJobsTests.PressStartMatch3Stages(fue);
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Match3FUE"), 1800), GameStart.WindowState("Match3FUE"));
            Assert.Equal("These are the level's goals. Collect them before the moves run out!", UI.GetWindow<UIMatch3FUEWindow>("Match3FUE").textElement.text);
            Assert.True(Pointer.Click(UI.GetWindow<UIMatch3FUEWindow>("Match3FUE").mask.gameObject));
            Assert.True(GameStart.RunUntil(() => Match3Engine.FUEController.fueInProgress == null, 300));
            Settle();
            WinBySwipes();
            ContinueToTheMap();
            Assert.Equal(3, GameController.Instance.GetMatch3Level());
        }

        [Fact]
        public void Level_APreLevelBoosterStandsOnTheBoard_MovesRunOut_OutOfMoves_ContinueForCoins_ARainbowFires()
        {
            // A pre-level booster (two swap rockets), bought for coins in the level's goals window:
            // its chips stand on the board as the level starts, and the first move takes it.
            StartLevelFromTheMap(inWindow: window => BuyBooster(window.boosterElements[0].gameObject, BoosterType.TwoBombs));
            Assert.Equal(210, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.True(GameStart.RunUntil(() => FieldAssistant.main.allSlots.Count(s => s.GetChip() is SwapRocket) == 2, 600));
            Settle();
            // Left idle, a rocket plays its hint.
            Assert.True(GameStart.RunUntil(() => FieldAssistant.main.allSlots.Any(s => s.GetChip() is SwapRocket r && r.animations.IsPlayHintAnimation(r.animController)), 400));
            for (int moves = 2; moves > 0; moves--)
            {
                var (a, b) = FindSwap(matching: true, colour => colour != 0);
                Swipe(a, b);
                Assert.True(GameStart.RunUntil(() => SessionAssistant.MovesCount == moves - 1, 60));
                if (moves > 1) Settle();
            }
            Assert.Equal(2, GameController.Instance.GetBoosterCount(BoosterType.TwoBombs));

            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("OutOfMoves"), 1200), GameStart.WindowState("OutOfMoves"));
            Assert.False(SessionAssistant.logic.IsComplete);

            // Continue for coins: five more moves, and the board takes swipes again.
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Assert.True(Tap(UI.GetWindow("OutOfMoves"), "Play on"));
            Assert.True(GameStart.RunUntil(() => !GameStart.WindowOpen("OutOfMoves"), 600));
            Assert.Equal(coins - 100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(5, SessionAssistant.MovesCount);
            Settle();
            var (c, d) = FindSwap(matching: true, colour => colour != 0);
            Swipe(c, d);
            Assert.True(GameStart.RunUntil(() => SessionAssistant.MovesCount == 4, 60));

            // A rocket swiped: it flies off along its line, a move spent.
            Settle();
            Slot rocket = FieldAssistant.main.allSlots.First(s => s.GetChip() is SwapRocket);
            Chip rocketChip = rocket.GetChip();
            Swipe(rocket, FieldAssistant.main.GetSlot(rocket.x > 0 ? rocket.x - 1 : 1, rocket.y));
            Assert.True(GameStart.RunUntil(() => !rocketChip, 600));
            Assert.Equal(3, SessionAssistant.MovesCount);

            // Level 3 (20 moves, goal: 12 chips of colour 2) from a new start, with a rainbow and a
            // dynamite bought: the rainbow swiped onto a neighbour strikes every chip of its colour,
            // a move spent; the goal met, the level ends with its reward.
            StartLevelFromTheMap(level: 3, moves: 20, inWindow: window => BuyBooster(window.boosterElements[2].gameObject, BoosterType.DynamiteAndLightning));
            Assert.True(GameStart.RunUntil(() => FieldAssistant.main.allSlots.Count(s => s.GetChip() is RainbowChip) == 1, 600));
            Settle();
            Slot rainbow = FieldAssistant.main.allSlots.Single(s => s.GetChip() is RainbowChip);
            Chip rainbowChip = rainbow.GetChip();
            Swipe(rainbow, FieldAssistant.main.allSlots.First(s => Math.Abs(s.x - rainbow.x) + Math.Abs(s.y - rainbow.y) == 1 && s.GetChip() is BerryChip));
            Assert.True(GameStart.RunUntil(() => !rainbowChip, 600));
            Assert.Equal(19, SessionAssistant.MovesCount);
            coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Settle();
            WinBySwipes();
            Assert.True(GameController.Instance.GetCurrency(SoftCurrencyType.Coins) > coins);
        }

        [Fact]
        public void Level_IdleShowsAHint_QuitMidLevelCostsALife()
        {
            StartLevelFromTheMap();
            var (a, b) = FindSwap(matching: true, colour => colour != 0);
            Swipe(a, b);
            Settle();

            // Left idle, the chips of a possible match play their hint after a few seconds.
            Func<int> hinting = () => FieldAssistant.main.allSlots.Count(s => s.GetChip() is Chip c && c.animations.IsPlayHintAnimation(c.animController));
            Assert.Equal(0, hinting());
            Assert.True(GameStart.RunUntil(() => hinting() >= 3, 400));

            int hearts = GameController.Instance.GetHearts();

            Assert.True(Tap(HUDController.Instance, "Quit"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("QuitMatch3PopUp"), 600), GameStart.WindowState("QuitMatch3PopUp"));
            Assert.True(Tap(UI.GetWindow("QuitMatch3PopUp"), "Quit level"));

            Assert.True(GameStart.RunUntil(() => GameController.Instance.GetHearts() == hearts - 1, 300));
        }

        [Fact]
        public void Level_HammerBoughtForCoinsBreaksAChip()
        {
            StartLevelFromTheMap();
            HammerBoosterButton hammer = HUDController.Instance.hammerButton;
            BuyBooster(hammer.button.gameObject, BoosterType.Hammer);
            Assert.Equal(210, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));

            Assert.True(Pointer.Click(hammer.button.gameObject));
            Slot slot = FieldAssistant.main.GetSlot(2, 2);
            Chip chip = slot.GetChip();
            Tap(slot);
            Assert.True(GameStart.RunUntil(() => !chip, 300));
            Assert.Equal(2, GameController.Instance.GetBoosterCount(BoosterType.Hammer));
            Assert.Equal(2, SessionAssistant.MovesCount);
        }

        [Fact]
        public void Level_FourInALineMakesABomb_TheBombExplodesAndBreaksARope()
        {
            // Level 4 (data: settings_levels): colours laid out; its row y=2 reads 2 2 1 2 with a 2
            // above the 1, and a rope on the chip below it; a rainbow and a dynamite bought stand elsewhere.
            StartLevelFromTheMap(level: 4, moves: 10, inWindow: window => BuyBooster(window.boosterElements[2].gameObject, BoosterType.DynamiteAndLightning));
            FieldAssistant f = FieldAssistant.main;
            Assert.Single(f.allSlots, s => s.GetChip() is RainbowChip);
            Slot above = f.GetSlot(2, 3), gap = f.GetSlot(2, 2);
            Chip roped = f.GetSlot(2, 1).GetChip();
            Assert.NotNull(roped.GetAbility<Match3Engine.Abilities.LockAbility>());

            Swipe(above, gap);
            Assert.True(GameStart.RunUntil(() => gap.GetChip() is Bomb, 600));
            Settle();
            Assert.Equal(9, SessionAssistant.MovesCount);

            // The dynamite tapped twice: a move spent; its blast, three cells each way (the bomb's cell from anywhere on
            // the board), sets the bomb off, a chain whose combo text shows; the bomb and its neighbours gone, the roped
            // chip freed by one blast and broken by the other.
            var exceptions = Logged(LogType.Exception);
            Bomb bomb = (Bomb)gap.GetChip();
            Slot dynamite = f.allSlots.Single(s => s.GetChip() is Bomb b && b != bomb);
            Chip neighbour = f.GetSlot(1, 2).GetChip();
            Tap(dynamite);
            Tap(dynamite);
            UIExplosionChainPopupTween combo = null;
            Assert.True(GameStart.RunUntil(() => (combo = UnityEngine.Object.FindObjectOfType<UIExplosionChainPopupTween>()) != null, 600));
            Assert.Equal("Double boom!", combo.GetComponentInChildren<TMPro.TMP_Text>().text);
            Assert.True(GameStart.RunUntil(() => !bomb && !neighbour && !roped, 600));
            Assert.Equal(8, SessionAssistant.MovesCount);
            Assert.Empty(exceptions);
            Settle();
        }

        [Fact]
        public void Level_GloveSwapsWithoutAMatch_CrossRocketClearsALineAndAColumn()
        {
            StartLevelFromTheMap();
            FieldAssistant f = FieldAssistant.main;

            // The glove, bought for coins: a swipe that lines nothing up still swaps, and no move is spent.
            GloveBoosterButton glove = HUDController.Instance.gloveButton;
            BuyBooster(glove.button.gameObject, BoosterType.Glove);
            Assert.True(Pointer.Click(glove.button.gameObject));
            var (a, b) = FindSwap(matching: false);
            Chip chipA = a.GetChip(), chipB = b.GetChip();
            Swipe(a, b);
            Assert.True(GameStart.RunUntil(() => GameController.Instance.GetBoosterCount(BoosterType.Glove) == 2, 300));
            Settle();
            Assert.Same(chipA, b.GetChip());
            Assert.Same(chipB, a.GetChip());
            Assert.Equal(2, SessionAssistant.MovesCount);

            // The cross rocket: the tapped chip's row and column go.
            CrossRocketBoosterButton rocket = HUDController.Instance.crossRocketButton;
            BuyBooster(rocket.button.gameObject, BoosterType.CrossRocket);
            Assert.True(Pointer.Click(rocket.button.gameObject));
            var hit = new[] { f.GetSlot(2, 2), f.GetSlot(0, 2), f.GetSlot(5, 2), f.GetSlot(2, 0), f.GetSlot(2, 5) }.Select(s => s.GetChip()).ToArray();
            Tap(f.GetSlot(2, 2));
            Assert.True(GameStart.RunUntil(() => hit.All(c => !c), 600));
            Assert.Equal(2, GameController.Instance.GetBoosterCount(BoosterType.CrossRocket));
            Settle();
            Assert.Equal(2, SessionAssistant.MovesCount);
        }

        [Fact]
        public void Training_ThreeStepsOnItsOwnTrackFromItsJournalView_AreKept_ThenItsRewardIsPaidOnce()
        {
            // The training item (data: TrainingSettings, Training/HorseJump; its levels
            // Levels/Training/horse_jump/st001-st003, 5 moves, goals: colours 1, 2, 3), listed in the journal's
            // training tab: each Play starts a step on its own track, not the player's level.
            // The keeper's task started and the game started again: it is still under way in the
            // journal and finished from there. The next start opens the trainings, and their tutorial leads the
            // player there: the journal's button, the Training tab, then the training's Play.
            StartToMap(online: true);
            TownJobsTests.StartTask("q_keeper");
            Relaunch();
            TownJobsTests.FinishTask("q_keeper");
            Relaunch();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("GameFUE"), 300), GameStart.WindowState("GameFUE"));
            var fue = UI.GetWindow("GameFUE").GetComponentInChildren<UIFUEObjectOpenTraining>();
            Assert.True(Training.TrainingController.Instance.isAvailable);
            Assert.True(Pointer.Click(TownJobsTests.TutorialStage(fue, 0, "Trainings are open! Open your journal.")));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Journal"), 300));
            Assert.True(Pointer.Click(TownJobsTests.TutorialStage(fue, 1, "Tap the Training tab.")));
            GameObject play = TownJobsTests.TutorialStage(fue, 2, "Win levels to finish a training. Tap Play!");
            Assert.True(UI.GetWindow<UIQuestJournalWindow>("Journal").TabGroup.GetTab("Training").IsOpened);
            Training.UITrainingItem view = UI.GetWindow("Journal").GetComponentsInChildren<Training.UITrainingItem>().Single();
            for (int step = 1; step <= 3; step++)
            {
                if (step > 1) view = TrainingView();
                Assert.Equal($"{step - 1} / 3", view.currentProgress.text);
                Assert.Equal(("Horse jump", "Teach the horse to jump: win three levels."), (view.key.text, view.description.text));
                PlayFromTheMap(() => Assert.True(Pointer.Click(step == 1 ? play : view.play.gameObject)), $"Step {step} of 3", moves: 5);
                Assert.Equal(Match3Type.Training, LevelLoadController.Match3Type);
                WinBySwipes();
                ContinueToTheMap();
                Assert.Equal(step + 1, GameController.Instance.GetMatch3Level("horse_jump", Match3Type.Training));
                Assert.Equal(1, GameController.Instance.GetMatch3Level());

                // Kept: the game started again shows the same progress, and the tutorial, seen,
                // does not come back.
                if (step == 1)
                {
                    // The tutorial followed, the journal opened from the map closes by Back.
                    Assert.Equal("1 / 3", TrainingView().currentProgress.text);
                    PressBack();
                    Assert.True(GameStart.RunUntil(() => GameStart.WindowState("Journal") == "Closed", 300), GameStart.WindowState("Journal"));
                    Relaunch();
                    GameStart.RunUntil(() => false, 120);
                    Assert.False(GameStart.WindowOpen("GameFUE"));
                    Assert.True(Training.TrainingController.Instance.isTrainingFUEWatched);
                    Assert.Equal("1 / 3", TrainingView().currentProgress.text);
                }
            }

            // All steps won: its cut-scene, then its reward through the reward popup, paid once.
            Training.UITrainingItem done = TrainingView();
            Assert.Equal("3 / 3", done.currentProgress.text);
            Assert.True(done.readyButtonPanel.activeSelf);
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Assert.True(Tap(done, "Watch"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("RewardPopup"), 600), GameStart.WindowState("RewardPopup"));
            EventsJobsTests.CollectReward();
            Assert.True(GameStart.RunUntil(() => !GameStart.WindowOpen("RewardPopup") && !Assets.Scripts.Cutscene.ActionManager.Instance.IsRunning, 300));
            Assert.Equal(coins + 150, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            done = TrainingView();
            Assert.True(done.finishedPanel.activeSelf);
            Assert.False(done.readyButtonPanel.activeSelf);
            GameStart.RunUntil(() => false, 120);
            Assert.False(GameStart.WindowOpen("RewardPopup"));
            Assert.Equal(coins + 150, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
        }

        [Fact]
        public void Level_NoMovesLeft_TheBoardShuffles_TheLevelIsWonBySwipes()
        {
            // Level 5 (10 moves, goal: 9 chips of colour 1): a 6x6 board of 4 colours laid out so that
            // no swap lines up three; columns 1 and 3 are left to chance, but their laid-out neighbours
            // leave them only colours that line up nothing. As the level opens the board shuffles
            // (its chips left to chance move, the laid-out ones stay) into one with a move, and swipes
            // win it, the game shuffling again whenever refills leave no move.
            int shuffles = 0;
            Action shuffled = () => shuffles++;
            SessionAssistant.OnShuffle += shuffled;
            try
            {
                StartLevelFromTheMap(level: 5, moves: 10);
                Assert.True(GameStart.RunUntil(() => shuffles > 0, 600));
            }
            finally
            {
                SessionAssistant.OnShuffle -= shuffled;
            }
            Settle();
            WinBySwipes();
        }

        // The journal from the map, its training tab, and the one training item's row in it.
        static Training.UITrainingItem TrainingView()
        {
            return TownJobsTests.OpenJournalTab<Training.UITrainingTab>("Training").GetComponentsInChildren<Training.UITrainingItem>().Single();
        }

        // The map's play button (a later level: set in a test build's level menu), the level's goals window, Play;
        // the board is up and takes input.
        internal static void StartLevelFromTheMap(int level = 1, int moves = 2, Action<UIMatch3TaskWindow> inWindow = null)
        {
            StartToMap(online: true);
            PlayFromTheMap(() => { if (level == 1) Assert.True(TapOnTheMap("Match3Button")); else SettingsJobsTests.OpenLevelInATestBuild(level); }, "Level " + level, inWindow, moves);
        }

        // The map's play button, the level's goals window (the popups queued ahead of it closed with Back), its Play; while
        // the map's tutorial shows (level 2), its stages do the same.
        internal static void PlayTheNextLevel()
        {
            var fue = GameStart.WindowOpen("GameFUE") ? UI.GetWindow("GameFUE").GetComponentInChildren<UIFUEObjectStartMatch3>() : null;
            if (fue != null)
            {
                TownJobsTests.PressStartMatch3Stages(fue);
                return;
            }
            Assert.True(TapOnTheMap("Match3Button"));
            Assert.True(EventsJobsTests.BackUntilOpen("TasksForLevel"));
            Assert.True(Tap(UI.GetWindow("TasksForLevel"), "Play"));
        }

        // The player's level played from the map and won by swipes (level 2's own tutorial ended with a tap on its
        // lit spot), then Continue.
        internal static void WinTheNextLevel()
        {
            bool tutorial = GameController.Instance.GetMatch3Level() == 2;
            PlayTheNextLevel();
            Assert.True(GameStart.RunUntil(() => FieldCamera.HasInstance && FieldCamera.Instance.IsFieldShown, 1200));
            if (tutorial)
            {
                Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Match3FUE"), 1800), GameStart.WindowState("Match3FUE"));
                Assert.True(Pointer.Click(UI.GetWindow<UIMatch3FUEWindow>("Match3FUE").mask.gameObject));
                Assert.True(GameStart.RunUntil(() => Match3Engine.FUEController.fueInProgress == null, 300));
            }
            Settle();
            WinBySwipes();
            ContinueToTheMap();
        }

        // A play button on the map, the level's goals window with its title, what the player does
        // there, Play; the board is up and takes input.
        internal static void PlayFromTheMap(Action play, string title, Action<UIMatch3TaskWindow> inWindow = null, int moves = 2)
        {
            play();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TasksForLevel"), 300), GameStart.WindowState("TasksForLevel"));
            var window = UI.GetWindow<UIMatch3TaskWindow>("TasksForLevel");
            Assert.Equal(title, window.LevelNum.text);
            inWindow?.Invoke(window);
            Assert.True(Tap(window, "Play"));
            Assert.True(GameStart.RunUntil(() => FieldCamera.HasInstance && FieldCamera.Instance.IsFieldShown, 1200));
            Assert.All(FieldAssistant.main.allSlots, s => Assert.NotNull(s.GetChip()));
            Assert.Equal(moves, SessionAssistant.MovesCount);
            Settle();
        }

        // Swipes, of the goal's colour where the board has one (else of any), until the goal is met:
        // each spends a move, and the level is won. A board with none is shuffled by the game first.
        static void WinBySwipes()
        {
            CollectingTask goal = ((CollectLevelLogic)SessionAssistant.logic).TaskList.Single();
            while (true)
            {
                int moves = SessionAssistant.MovesCount;
                Assert.True(moves > 0, "the moves ran out before the goal");
                if (!TryFindSwap(true, colour => colour == goal.TargetId, out var swap) && !TryFindSwap(true, colour => true, out swap))
                {
                    // None lines up three: the game, idle for a second, shuffles the board.
                    Assert.True(GameStart.RunUntil(() => !SessionAssistant.main.isPlaying, 120), "no swap on the board, and no shuffle");
                    Settle();
                    continue;
                }
                Swipe(swap.Item1, swap.Item2);
                Assert.True(GameStart.RunUntil(() => SessionAssistant.MovesCount == moves - 1, 60));
                if (GameStart.RunUntil(() => goal.Collected >= goal.Need, 120)) break;
                Settle();
            }
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LevelComplete"), 1800), GameStart.WindowState("LevelComplete"));
        }

        // Swipes of colours the goal doesn't count, from the top (the fewest chips fall), until the moves run out.
        internal static void SpendTheMoves()
        {
            int goal = ((CollectLevelLogic)SessionAssistant.logic).TaskList.Single().TargetId;
            while (!GameStart.WindowOpen("OutOfMoves"))
            {
                Settle();
                var (a, b) = FindSwap(matching: true, colour => colour != goal, fromTop: true);
                Swipe(a, b);
                GameStart.RunUntil(() => GameStart.WindowOpen("OutOfMoves"), 300);
            }
        }

        internal static void ContinueToTheMap()
        {
            Assert.True(Tap(UI.GetWindow("LevelComplete"), "Continue"));
            Assert.True(GameStart.RunUntil(() => GameStart.MapUp() && !SceneManager.GetSceneByName(GameStart.Match3Scene).isLoaded, 1800));
        }

        internal static void Settle()
        {
            GameStart.RunUntil(() => false, 30);
            var s = SessionAssistant.main;
            // Idle and full: the counters can all be down for a frame between a match and the refill.
            Assert.True(GameStart.RunUntil(() => s.CanIWait() && !ControlAssistant.IsInputLocked && FieldAssistant.main.allSlots.All(sl => sl.GetChip() != null), 600),
                $"playing {s.isPlaying}, animate {s.animate}, matching {s.matching}, gravity {s.gravity}, input locked {ControlAssistant.IsInputLocked}");
        }

        // The player's finger: down on one slot, slides onto its neighbour, lifts; a frame between each.
        internal static void Swipe(Slot from, Slot to)
        {
            Vector2 a = Camera.main.WorldToScreenPoint(from.transform.position);
            Vector2 b = Camera.main.WorldToScreenPoint(to.transform.position);
            Input.StandIn.TouchDown(0, a);
            Host.RunFrame();
            Input.StandIn.TouchMove(0, Vector2.Lerp(a, b, 0.5f));
            Host.RunFrame();
            Input.StandIn.TouchMove(0, b);
            Host.RunFrame();
            Input.StandIn.TouchUp(0, b);
            Host.RunFrame();
        }

        // A booster's button with none in stock: the buy window, Buy; three in stock for coins (in a
        // level, the board takes input again).
        static void BuyBooster(GameObject button, BoosterType booster)
        {
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Assert.True(Pointer.Click(button));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("BuyBooster"), 300), GameStart.WindowState("BuyBooster"));
            Assert.NotEqual("Gift." + booster, UI.GetWindow<UIBuyBoosterWindow>("BuyBooster").boosterName.text);
            Assert.True(Tap(UI.GetWindow("BuyBooster"), "Buy"));
            Assert.True(GameStart.RunUntil(() => GameController.Instance.GetBoosterCount(booster) == 3, 300));
            Assert.True(GameController.Instance.GetCurrency(SoftCurrencyType.Coins) < coins);
            if (SessionAssistant.main) Settle();
        }

        static void Tap(Slot slot)
        {
            Vector2 at = Camera.main.WorldToScreenPoint(slot.transform.position);
            Input.StandIn.TouchDown(0, at);
            Host.RunFrame();
            Input.StandIn.TouchUp(0, at);
            Host.RunFrame();
        }

        // Two neighbouring slots whose chips, swapped, line up three (of a colour that passes) or nothing;
        // from the top, the fewest chips fall after the match.
        internal static (Slot, Slot) FindSwap(bool matching, Func<int, bool> colourOk = null, bool fromTop = false)
        {
            if (TryFindSwap(matching, colourOk, out var swap, fromTop)) return swap;
            throw new InvalidOperationException("no such swap on the board");
        }

        static bool TryFindSwap(bool matching, Func<int, bool> colourOk, out (Slot, Slot) swap, bool fromTop = false)
        {
            FieldAssistant f = FieldAssistant.main;
            int w = f.field.width, h = f.field.height;
            var ids = new int[w, h];
            for (int x = 0; x < w; x++)
                for (int y = 0; y < h; y++)
                    ids[x, y] = f.GetSlot(x, y).GetChip() is Chip c && c.chipType == Chip.BERRY_CHIP_TYPE ? c.id : -1;
            // Column by column from the bottom, or row by row from the top.
            for (int i = 0; i < w * h; i++)
                foreach (var (dx, dy) in new[] { (1, 0), (0, 1) })
                {
                    int x = fromTop ? i % w : i / h, y = fromTop ? h - 1 - i / w : i % h;
                    int x2 = x + dx, y2 = y + dy;
                    if (x2 >= w || y2 >= h || ids[x, y] == ids[x2, y2] || ids[x, y] < 0 || ids[x2, y2] < 0) continue;
                    (ids[x, y], ids[x2, y2]) = (ids[x2, y2], ids[x, y]);
                    bool lineA = Lines(ids, x, y), lineB = Lines(ids, x2, y2);
                    bool ok = matching
                        ? (lineA || lineB) && (!lineA || colourOk(ids[x, y])) && (!lineB || colourOk(ids[x2, y2]))
                        : !lineA && !lineB;
                    (ids[x, y], ids[x2, y2]) = (ids[x2, y2], ids[x, y]);
                    if (ok)
                    {
                        swap = (f.GetSlot(x, y), f.GetSlot(x2, y2));
                        return true;
                    }
                }
            swap = default;
            return false;
        }

        static bool Lines(int[,] ids, int x, int y)
        {
            int w = ids.GetLength(0), h = ids.GetLength(1), id = ids[x, y];
            int l = x, r = x, d = y, u = y;
            while (l > 0 && ids[l - 1, y] == id) l--;
            while (r < w - 1 && ids[r + 1, y] == id) r++;
            while (d > 0 && ids[x, d - 1] == id) d--;
            while (u < h - 1 && ids[x, u + 1] == id) u++;
            return r - l >= 2 || u - d >= 2;
        }
    }
}
