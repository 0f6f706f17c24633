using System;
using System.Linq;
using Assets.Scripts.Core;
using Match3Engine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A match-3 level played from the town map, as a player would: the play button, the level's goals,
    /// swipes on the board, and the windows that end the level. Level 1 (data: settings_levels) is a
    /// 6x6 board of 4 colours, 2 moves, goal: 3 chips of colour 0.
    /// </summary>
    public class Match3JobsTests : GameTest
    {
        static UIMainController UI => UIMainController.Instance;

        [Fact]
        public void Level_SwipesMatchAndCascade_WinReturnsToTheMapALevelOn()
        {
            StartLevelFromTheMap();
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
            UI.GetWindow<UILevelCompleteWindow>("LevelComplete").ButtonContinueAction();
            Assert.True(GameStart.RunUntil(() => GameStart.MapUp() && !SceneManager.GetSceneByName(GameStart.Match3Scene).isLoaded, 1800));
            Assert.Equal(2, GameController.Instance.GetMatch3Level());
            Assert.True(GameStart.RunUntil(() => new LocalStorage().GetLocalSaves()?.progressData.Match3Level == 2, 300));
        }

        [Fact]
        public void Level_MovesRunOut_OutOfMoves()
        {
            StartLevelFromTheMap();
            for (int moves = 2; moves > 0; moves--)
            {
                var (a, b) = FindSwap(matching: true, colour => colour != 0);
                Swipe(a, b);
                Assert.True(GameStart.RunUntil(() => SessionAssistant.MovesCount == moves - 1, 60));
                if (moves > 1) Settle();
            }

            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("OutOfMoves"), 1200), GameStart.WindowState("OutOfMoves"));
            Assert.False(SessionAssistant.logic.IsComplete);
        }

        [Fact]
        public void Level_QuitMidLevel_CostsALife()
        {
            StartLevelFromTheMap();
            var (a, b) = FindSwap(matching: true, colour => colour != 0);
            Swipe(a, b);
            Settle();
            int hearts = GameController.Instance.GetHearts();

            UnityEngine.Object.FindObjectOfType<UIMatch3SettingsPanel>().OnButtonCloseMatch3Click();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("QuitMatch3PopUp"), 600), GameStart.WindowState("QuitMatch3PopUp"));
            UI.GetWindow<UIQuitMatch3Window>("QuitMatch3PopUp").ButtonCloseAction();

            Assert.True(GameStart.RunUntil(() => GameController.Instance.GetHearts() == hearts - 1, 300));
        }

        [Fact]
        public void Level_HammerBoughtForCoinsBreaksAChip()
        {
            StartLevelFromTheMap();
            HammerBoosterButton hammer = HUDController.Instance.hammerButton;
            hammer.OnButtonClickAction();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("BuyBooster"), 300), GameStart.WindowState("BuyBooster"));
            UI.GetWindow<UIBuyBoosterWindow>("BuyBooster").ButtonBuyAction();
            Assert.True(GameStart.RunUntil(() => GameController.Instance.GetBoosterCount(BoosterType.Hammer) == 3, 300));
            Assert.Equal(210, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Settle();

            hammer.OnButtonClickAction();
            Slot slot = FieldAssistant.main.GetSlot(2, 2);
            Chip chip = slot.GetChip();
            Vector2 at = Camera.main.WorldToScreenPoint(slot.transform.position);
            Input.StandIn.TouchDown(0, at);
            Host.RunFrame();
            Input.StandIn.TouchUp(0, at);
            Host.RunFrame();
            Assert.True(GameStart.RunUntil(() => !chip, 300));
            Assert.Equal(2, GameController.Instance.GetBoosterCount(BoosterType.Hammer));
            Assert.Equal(2, SessionAssistant.MovesCount);
        }

        // The map's play button, the level's goals window, Play; the board is up and takes input.
        static void StartLevelFromTheMap()
        {
            StartToMap(online: true);
            UI.GetWindow<UIGameWindow>("GameUI").OnStartMatch3ButtonClick();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TasksForLevel"), 300), GameStart.WindowState("TasksForLevel"));
            UI.GetWindow<UIMatch3TaskWindow>("TasksForLevel").StartLevel();
            Assert.True(GameStart.RunUntil(() => FieldCamera.HasInstance && FieldCamera.Instance.IsFieldShown, 1200));
            Assert.Equal(36, FieldAssistant.main.allSlots.Count(s => s.GetChip() != null));
            Assert.Equal(2, SessionAssistant.MovesCount);
            Settle();
        }

        static void Settle()
        {
            GameStart.RunUntil(() => false, 30);
            var s = SessionAssistant.main;
            Assert.True(GameStart.RunUntil(() => s.CanIWait() && !ControlAssistant.IsInputLocked, 600),
                $"playing {s.isPlaying}, animate {s.animate}, matching {s.matching}, gravity {s.gravity}, input locked {ControlAssistant.IsInputLocked}");
        }

        // The player's finger: down on one slot, slides onto its neighbour, lifts; a frame between each.
        static void Swipe(Slot from, Slot to)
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

        // Two neighbouring slots whose chips, swapped, line up three (of a colour that passes) or nothing.
        static (Slot, Slot) FindSwap(bool matching, Func<int, bool> colourOk = null)
        {
            FieldAssistant f = FieldAssistant.main;
            int w = f.field.width, h = f.field.height;
            var ids = new int[w, h];
            for (int x = 0; x < w; x++)
                for (int y = 0; y < h; y++)
                    ids[x, y] = f.GetSlot(x, y).GetChip().id;
            for (int x = 0; x < w; x++)
                for (int y = 0; y < h; y++)
                    foreach (var (dx, dy) in new[] { (1, 0), (0, 1) })
                    {
                        int x2 = x + dx, y2 = y + dy;
                        if (x2 >= w || y2 >= h || ids[x, y] == ids[x2, y2]) continue;
                        (ids[x, y], ids[x2, y2]) = (ids[x2, y2], ids[x, y]);
                        bool lineA = Lines(ids, x, y), lineB = Lines(ids, x2, y2);
                        bool ok = matching
                            ? (lineA || lineB) && (!lineA || colourOk(ids[x, y])) && (!lineB || colourOk(ids[x2, y2]))
                            : !lineA && !lineB;
                        (ids[x, y], ids[x2, y2]) = (ids[x2, y2], ids[x, y]);
                        if (ok) return (f.GetSlot(x, y), f.GetSlot(x2, y2));
                    }
            throw new InvalidOperationException("no such swap on the board");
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
