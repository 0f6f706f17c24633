/*
 * Plays match-3 levels automatically as a Unity component. Work binds the session's collect logic
 * and starts WorkRoutine, which loops while moves remain. Each pass of that loop takes swap moves
 * from SessionAssistant and adds bomb and rainbow moves built here. A chain of CalcMovesPotencial
 * passes then raises each move's potencial according to the goals and obstacles cached on the
 * field, weighted by the public Cost fields. FindBestMove picks the highest score, the routine
 * performs it and waits, and on completion it stores statistics and schedules Restart or
 * NextLevel. The passes only add to potencial and never read it, so their order does not change
 * the final scores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Match3Engine.Abilities;

namespace Match3Engine
{
    public class Bot : MonoBehaviour
    {
        /// <summary>
        /// Static reference that Work sets to the bot whose routine it is starting.
        /// </summary>
        static Bot WorkingInstance;

        /// <summary>
        /// Per-level move budgets, matched against LevelLoadController.loadedLevelNum. A level with
        /// no entry gets 200 moves, and when several entries share a number, List.Find takes the
        /// first.
        /// </summary>
        public List<LevelLimit> LevelsLimits;
        /// <summary>
        /// Number of replays of a level after its first completion. elapsed is incremented before
        /// the comparison, so with Loops = 1 a level is played twice before the bot moves on or
        /// stops.
        /// </summary>
        public int Loops = 1;
        /// <summary>
        /// When true, the bot loads the next level number once the replays allowed by Loops are
        /// used up; when false it stops after them.
        /// </summary>
        public bool AllLevels = false;

        /// <summary>
        /// Passed with CanIWait to Utils.WaitFor after each move, before the next search starts.
        /// </summary>
        public float MovesDelay = 0.5f;

        /// <summary>
        /// Per-unit weights that the scoring passes add to a move's potencial. BombCost rewards
        /// matches longer than three, ChipCost scores collect targets and GrassCost feeds the gnome
        /// pass. FlowerbedCost and BottleCost are applied as their difference from BlockCost.
        /// </summary>
        public int BombCost = 3;
        public int ChipCost = 3;
        public int GrassCost = 3;
        public int JuiceCost = 3;
        public int BlockCost = 3;
        public int StoneCost = 3;
        public int HoneyCost = 3;
        public int FlowerbedCost = 3;
        public int BottleCost = 3;
        public int IceCost = 3;
        public int JewelCost = 3;
        public int LizardFallCost = 3;
        public int LockCost = 3;

        /// <summary>
        /// Session logic cast in Work. Its TaskList drives collect scoring on every pass and fills
        /// the statistics saved on completion.
        /// </summary>
        CollectLevelLogic collectLogic;
        /// <summary>
        /// Completions of the current level so far. It is incremented on each completion and set
        /// back to zero by NextLevel.
        /// </summary>
        int elapsed;
        /// <summary>
        /// Move budget chosen at the start of WorkRoutine. It is kept so that moves used can be
        /// computed as this budget minus the MovesCount remaining.
        /// </summary>
        int currMovesLimit;

        /// <summary>
        /// Serializable so that Unity stores the LevelsLimits list with the component and can edit
        /// it in the Inspector.
        /// </summary>
        [System.Serializable]
        public class LevelLimit
        {
            public int levelNum;
            public int movesLimit;
        }

        /// <summary>
        /// Main bot loop, run as a coroutine started by Work. It sets the move and time budget,
        /// then on each pass waits while play is paused, builds and scores the candidate list,
        /// performs the best move, waits for the board, and handles level completion. Every path
        /// through a pass yields at least once, so the loop never spins inside a single frame.
        /// </summary>
        IEnumerator WorkRoutine()
        {
            LevelLimit limit = LevelsLimits.Find(x => x.levelNum == LevelLoadController.loadedLevelNum);
            currMovesLimit = limit == null ? 200 : limit.movesLimit;

            // Overwrites the session's move counter with the chosen budget; the loop below ends
            // when MovesCount reaches zero.
            SessionAssistant.MovesCount = currMovesLimit;
            SessionAssistant.logic.TimeLeft = 2000;

            while (SessionAssistant.MovesCount > 0)
            {
                // While the session is not in play, the routine only waits a frame and checks
                // again, without searching for moves.
                if (!SessionAssistant.IsPlaying)
                {
                    yield return 0;
                    continue;
                }

                List<SessionAssistant.Move> moves = SessionAssistant.main.FindMoves();

                // Walks backwards so that RemoveAt does not shift entries that are still
                // unchecked. Later passes read move.solution without null checks, so these entries
                // must be removed first.
                for (int i = moves.Count - 1; i >= 0; i--)
                {
                    if (moves[i] == null || moves[i].solution == null)
                    {
                        moves.RemoveAt(i);
                    }
                }

                // Bombs and rainbows are tested before the empty check because they can still
                // yield moves when no swap makes a match.
                var hasBombs = FieldAssistant.main.HasCachedItems(typeof(Bomb));
                var hasRainbows = FieldAssistant.main.HasCachedItems(typeof(RainbowChip));

                // With nothing playable, the routine records EventCount and waits until it rises
                // and play resumes, then 0.1 s more, before searching again.
                if (moves.Count == 0 && !hasBombs && !hasRainbows)
                {
                    Debug.Log("[Bot] : Moves.Count == 0 WAIT Suffle");

                    var eventCount = SessionAssistant.EventCount;

                    var wait_shuffle = new WaitUntil(() => SessionAssistant.EventCount > eventCount && SessionAssistant.IsPlaying);

                    yield return wait_shuffle;
                    yield return new WaitForSeconds(0.1f);

                    continue;
                }

                if (moves.Count > 0)
                {
                    foreach (var m in moves)
                    {
                        // Bonus for long matches: each chip beyond three adds BombCost, so a
                        // five-chip match with BombCost 3 gains (5 - 3) * 3 = 6. Bomb and rainbow
                        // moves are appended after this step and never receive this bonus.
                        if (m.solution.count > 3)
                        {
                            m.potencial += ((m.solution.count - 3) * BombCost);
                        }
                    }
                }

                if (hasBombs)
                {
                    // Bomb and rainbow moves join the same list, so every later pass scores them
                    // alongside ordinary swaps.
                    var bombMoves = FindBombMoves();
                    moves.AddRange(bombMoves);
                }

                if (hasRainbows)
                {
                    var rainbowMoves = FindRainbowMoves();
                    moves.AddRange(rainbowMoves);
                }

                // Each unfinished task scores moves for its TargetId. Tasks with Collected >= Need
                // are skipped, so finished goals no longer pull the bot.
                foreach (var task in collectLogic.TaskList)
                {
                    if (task.Collected >= task.Need)
                    {
                        continue;
                    }

                    CalcMovesPotencialForChipsCollect(moves, task.TargetId, ChipCost);
                }

                // Each obstacle pass runs only when the field's cache holds an item of that type,
                // which avoids slot scans on levels without it.
                if (FieldAssistant.main.HasCachedItems(typeof(Gnome)))
                {
                    CalcMovesPotencialForGnomesCollect(moves, GrassCost);
                }

                if (FieldAssistant.main.HasCachedItems(typeof(MushroomChip)))
                {
                    CalcMovesPotencialForJuiceCollect(moves, JuiceCost);
                }

                if (FieldAssistant.main.HasCachedItems(typeof(Block)))
                {
                    CalcMovesPotencialForSimpleBlockDestroy(moves, (s) => s.GetBlock(), BlockCost);
                }

                if (FieldAssistant.main.HasCachedItems(typeof(Stone)))
                {
                    CalcMovesPotencialForStoneDestroy(moves, StoneCost);
                }

                if (FieldAssistant.main.HasCachedItems(typeof(Flowerbed)))
                {
                    // The Block pass above counts every slot whose GetBlock() is set at BlockCost.
                    // A flowerbed slot scored by both passes therefore nets FlowerbedCost in
                    // total. The Bottle pass below uses the same arithmetic.
                    CalcMovesPotencialForSimpleBlockDestroy(moves, (s) => s.GetBlock() && s.GetBlock() is Flowerbed, FlowerbedCost - BlockCost);
                }

                if (FieldAssistant.main.HasCachedItems(typeof(Bottle)))
                {
                    CalcMovesPotencialForSimpleBlockDestroy(moves, (s) => s.GetBlock() && s.GetBlock() is Bottle, BottleCost - BlockCost);
                }

                if (FieldAssistant.main.HasCachedItems(typeof(Lock)))
                {
                    CalcMovesPotencialForLockDestroy(moves, LockCost);
                }

                if (FieldAssistant.main.HasCachedItems(typeof(HoneyAbility)))
                {
                    Predicate<Slot> func = (s) => s.GetAbility<HoneyAbility>() != null;
                    // matchCond is always false, so honey is never counted in the cleared cells
                    // themselves. Only cells beside or past the match, and slots in a blast area,
                    // count.
                    CalcMovesPotencialForBlockDestroy(moves, (s) => false, func, func, HoneyCost);
                }

                if (FieldAssistant.main.HasCachedItems(typeof(BallonChip)))
                {
                    CalcMovesPotencialForLizardFalling(moves, LizardFallCost);
                }

                // FindBestMove reads moves[0], so the list must be non-empty here; when every bomb
                // and rainbow is locked or has no swappable neighbour, the routine yields a frame
                // and searches again.
                if (moves.Count == 0)
                {
                    yield return 0;
                    continue;
                }

                var bestMove = FindBestMove(moves);

                // In-place bomb moves from FindBombMoves have the same from and to slot, so no
                // swap is animated; EventCount is raised instead.
                if (bestMove.powerup && bestMove.solution.id == -1 && bestMove.fromX == bestMove.toX && bestMove.fromY == bestMove.toY) //Bomb Miss
                {
                    SessionAssistant.EventCount++;
                }
                else
                {
                    Slot fromSlot = FieldAssistant.main.GetSlot(bestMove.fromX, bestMove.fromY);
                    Slot toSlot = FieldAssistant.main.GetSlot(bestMove.toX, bestMove.toY);

                    // Performs the chosen move by swapping the chips held by its two slots.
                    AnimationAssistant.main.SwapTwoItem(fromSlot.GetChip(), toSlot.GetChip());
                }

                // Suspends this coroutine until the nested Utils.WaitFor routine finishes. That
                // routine receives SessionAssistant.main.CanIWait as its condition and MovesDelay
                // as its time.
                yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.main.CanIWait(), MovesDelay));

                // On completion the run is recorded through LevelStat, when an instance exists:
                // the budget, the moves used, and the progress of each task.
                if (SessionAssistant.logic.IsComplete)
                {
                    if (MonoSingleton<LevelStat>.HasInstance)
                    {
                        var data = new LevelStat.LevelProgress();
                        data.movesLimit = currMovesLimit;
                        // Moves used equal budget minus remaining: a budget of 30 with 12 moves
                        // left gives 18.
                        data.moves = currMovesLimit - SessionAssistant.MovesCount;
                        data.collectData = new LevelStat.CollectProgress[collectLogic.TaskList.Count];
                        for (var i = 0; i < collectLogic.TaskList.Count; i++)
                        {
                            data.collectData[i] = new LevelStat.CollectProgress
                            {
                                id = collectLogic.TaskList[i].TargetId,
                                need = collectLogic.TaskList[i].Need,
                                collected = collectLogic.TaskList[i].Collected
                            };
                        }

                        MonoSingleton<LevelStat>.Instance.AddDataForLevel(LevelLoadController.loadedLevelNum, data);
                        MonoSingleton<LevelStat>.Instance.SaveCurrent();
                    }

                    // EndSession and Reset are called before Restart or NextLevel schedules the
                    // next run.
                    SessionAssistant.main.EndSession();
                    SessionAssistant.Reset();
                    // elapsed is pre-incremented. With Loops = 2, the first and second completions
                    // restart the level (1 <= 2, 2 <= 2); the third moves on only if AllLevels is
                    // set.
                    if (++elapsed <= Loops)
                    {
                        InvokeHelper.Invoke(() => Restart(), 0.1f);
                    }
                    else if (AllLevels)
                    {
                        InvokeHelper.Invoke(() => NextLevel(), 0.1f);
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the current level, then calls Work again after a delay given to InvokeHelper.
        /// Work binds the new session's logic and starts a fresh WorkRoutine.
        /// </summary>
        void Restart()
        {
            LevelLoadController.LoadCurrLevel();
            InvokeHelper.Invoke(() => Work(), 2);
        }

        /// <summary>
        /// Loads the level numbered one above the current one and shows the new number on the HUD.
        /// It clears elapsed, so the new level gets its full count of replays.
        /// </summary>
        void NextLevel()
        {
            LevelLoadController.LoadLevel(LevelLoadController.loadedLevelNum + 1);
            HUDController.SetLevelNum(LevelLoadController.loadedLevelNum);
            elapsed = 0;

            InvokeHelper.Invoke(() => Work(), 2);
        }

        /// <summary>
        /// Entry point for each run. SessionAssistant.logic must be a CollectLevelLogic, because
        /// the result of the cast is dereferenced at once and again on every pass.
        /// </summary>
        void Work()
        {
            WorkingInstance = this;
            collectLogic = SessionAssistant.logic as CollectLevelLogic;
            collectLogic.__debugMode = true;
            
            StartCoroutine(WorkRoutine());
        }

        /// <summary>
        /// Linear scan for the largest potencial. The strict comparison keeps the earliest move on
        /// ties, so list order (session moves, then bomb moves, then rainbow moves) breaks ties. It
        /// starts from moves[0], so the list must not be empty.
        /// </summary>
        SessionAssistant.Move FindBestMove(List<SessionAssistant.Move> moves)
        {
            var bestMove = moves[0];
            foreach (var move in moves)
            {
                if (move.potencial > bestMove.potencial)
                {
                    bestMove = move;
                }
            }

            return bestMove;
        }

        /// <summary>
        /// Scores moves for one collect target id. Ids below zero and id 8 add nothing. Id 6 is
        /// scored by target chips next to the cells a move clears; every other id is scored by
        /// target chips among the cleared cells themselves.
        /// </summary>
        void CalcMovesPotencialForChipsCollect(List<SessionAssistant.Move> moves, int id, int cost = 2)
        {
            if (id < 0 || id == 8)
            {
                return;
            }

            if (id == 6)
            {
                var applyList = new List<Chip>();

                foreach (var move in moves)
                {
                    // applyList is reused for each move and cleared first. It deduplicates chips,
                    // so a chip touching several cleared cells counts once.
                    applyList.Clear();

                    // A bomb move (id -1) matches neither branch below and falls through to the
                    // shape-based count, centred on its solution's x and y.
                    if (move.powerup)
                    {
                        // Rainbow of another colour: counts the distinct target chips next to any
                        // slot it clears.
                        if (move.solution.id != -1 && move.solution.id != id)
                        {
                            var bombSolution = move.solution as SessionAssistant.BombSolution;
                            foreach (var s in bombSolution.slots)
                            {
                                AddChipsNear(applyList, s.x, s.y, id);
                            }

                            move.potencial += applyList.Count * cost;

                            continue;
                        }
                        else if (move.solution.id == id)
                        {
                            // Powerup moves start with potencial equal to count. Adding count *
                            // cost - count brings the total to count * cost, so 7 chips at cost 3
                            // go from 7 to 21.
                            move.potencial += (move.solution.count * cost) - move.solution.count;

                            continue;
                        }
                    }

                    // The pivot cell and its four neighbours come first, then the neighbours of
                    // each other cell along the match runs.
                    AddChipIn(applyList, move.solution.x, move.solution.y, id);
                    AddChipsNear(applyList, move.solution.x, move.solution.y, id);
                    if (move.solution.h)
                    {
                        // Walks the horizontal run from x - negH to x + posH, skipping the pivot
                        // already handled. For x = 4, negH = 1, posH = 2 it visits 3, 5 and 6.
                        for (var x = move.solution.x - move.solution.negH; x <= move.solution.x + move.solution.posH; x++)
                        {
                            if (x == move.solution.x)
                            {
                                continue;
                            }

                            AddChipsNear(applyList, x, move.solution.y, id);
                        }
                    }

                    if (move.solution.v)
                    {
                        for (var y = move.solution.y - move.solution.negV; y <= move.solution.y + move.solution.posV; y++)
                        {
                            if (y == move.solution.y)
                            {
                                continue;
                            }

                            AddChipsNear(applyList, move.solution.x, y, id);
                        }
                    }

                    move.potencial += applyList.Count * cost;
                }
            }
            else
            {
                
                foreach (var move in moves)
                {
                    if (move.powerup)
                    {
                        // Bomb: counts target-colour chips inside the blast. Because potencial
                        // started at the blast size, 4 such chips at cost 3 add 4 * 3 - 4 = 8.
                        if (move.solution.id == -1)
                        {
                            var bombSolution = move.solution as SessionAssistant.BombSolution;
                            var explSlots = bombSolution.slots;
                            var max = 0;
                            
                            foreach (var s in explSlots)
                            {
                                if (s.GetChip() && s.GetChip().id == id)
                                {
                                    max++;
                                }
                            }

                            move.potencial += (max * cost) - max;
                            
                            continue;
                        }
                        else if (move.solution.id == id)
                        {
                            move.potencial += (move.solution.count * cost) - move.solution.count;

                            continue;
                        }
                    }
                    
                    // A rainbow of another colour also reaches this test, and it adds nothing
                    // because its id differs from the target.
                    if (move.solution.id == id)
                    {
                        move.potencial += (move.solution.count * cost) - move.solution.count;
                    }
                }
            }
        }

        void CalcMovesPotencialForJuiceCollect(List<SessionAssistant.Move> moves, int cost = 1)
        {
        }

        /// <summary>
        /// Rewards clearing cells below a balloon chip. It first gathers the slots holding balloon
        /// chips, then counts cleared cells that have a balloon at a greater y in the same column.
        /// </summary>
        void CalcMovesPotencialForLizardFalling(List<SessionAssistant.Move> moves, int cost = 1)
        {
            var balloons = FieldAssistant.main.GetCachedItems(typeof(BallonChip));
            var bastSlotList = new List<Slot>();
            foreach (BallonChip b in balloons)
            {
                // Balloons that are not attached to a slot are skipped.
                if (b.parentSlot == null)
                {
                    continue;
                }

                var slt = b.parentSlot.slot;
                if (!slt)
                {
                    continue;
                }

                bastSlotList.Add(slt);
            }

            foreach (SessionAssistant.Move move in moves)
            {
                var max = 0;
                if (move.powerup)
                {
                    var bombSolution = move.solution as SessionAssistant.BombSolution;
                    var slots = bombSolution.slots;
                    for (int i = 0; i < slots.Length; i++)
                    {
                        var explSlot = slots[i];
                        // Exists makes each cleared cell count once, however many balloons sit
                        // higher in its column.
                        if (bastSlotList.Exists(ls => ls.x == explSlot.x && ls.y > explSlot.y))
                        {
                            max++;
                        }
                    }

                    move.potencial += max * cost;
                    continue;
                }

                // For ordinary matches only the non-pivot cells of each run are tested here.
                if (move.solution.h)
                {
                    for (var x = move.solution.x - move.solution.negH; x <= move.solution.x + move.solution.posH; x++)
                    {
                        if (x == move.solution.x)
                        {
                            continue;
                        }

                        if (bastSlotList.Exists(ls => ls.x == x && ls.y > move.solution.y))
                        {
                            max++;
                        }
                    }
                }

                if (move.solution.v)
                {
                    for (var y = move.solution.y - move.solution.negV; y <= move.solution.y + move.solution.posV; y++)
                    {
                        if (y == move.solution.y)
                        {
                            continue;
                        }

                        if (bastSlotList.Exists(ls => ls.x == move.solution.x && ls.y > y))
                        {
                            max++;
                        }
                    }
                }

                move.potencial += max * cost;
            }
        }

        /// <summary>
        /// Counts cleared cells that hold jelly and pass IsGnomeInSlot. It checks the pivot and
        /// each run cell for matches, and the blast slots for powerup moves.
        /// </summary>
        void CalcMovesPotencialForGnomesCollect(List<SessionAssistant.Move> moves, int cost = 1)
        {
            // grass
            foreach (var move in moves)
            {
                var max = 0;
                if (move.powerup)
                {
                    // Powerup moves are scored on their blast slots alone and skip the shape
                    // checks below.
                    var bombSolution = move.solution as SessionAssistant.BombSolution;
                    foreach (var s in bombSolution.slots)
                    {
                        if (s.GetJelly() && IsGnomeInSlot(s.x, s.y))
                        {
                            max++;
                        }
                    }
                    move.potencial += max * cost;
                    continue;
                }

                var slt = FieldAssistant.main.GetSlot(move.solution.x, move.solution.y);
                if (slt && slt.GetJelly() && IsGnomeInSlot(slt.x, slt.y))
                {
                    max++;
                }

                if (move.solution.h)
                {
                    for (var x = move.solution.x - move.solution.negH; x <= move.solution.x + move.solution.posH; x++)
                    {
                        if (x == move.solution.x)
                        {
                            continue;
                        }

                        slt = FieldAssistant.main.GetSlot(x, move.solution.y);
                        if (slt && slt.GetJelly() && IsGnomeInSlot(slt.x, slt.y))
                        {
                            max++;
                        }
                    }
                }

                if (move.solution.v)
                {
                    for (var y = move.solution.y - move.solution.negV; y <= move.solution.y + move.solution.posV; y++)
                    {
                        if (y == move.solution.y)
                        {
                            continue;
                        }

                        slt = FieldAssistant.main.GetSlot(move.solution.x, y);
                        if (slt && slt.GetJelly() && IsGnomeInSlot(slt.x, slt.y))
                        {
                            max++;
                        }
                    }
                }

                move.potencial += max * cost;
            }
        }

        /// <summary>
        /// Counts the slots meeting cond that a move reaches. Powerup moves count every blast slot.
        /// Matches count the pivot, each other run cell with its two side cells, and the cell just
        /// past each end of each run. A null cond defaults to "slot has a block".
        /// </summary>
        void CalcMovesPotencialForSimpleBlockDestroy(List<SessionAssistant.Move> moves, Predicate<Slot> cond = null, int cost = 1)
        {
            if (cond == null)
            {
                cond = (s) => s.GetBlock();
            }
            
            foreach (var move in moves)
            {
                var max = 0;
                if (move.powerup)
                {
                    var bombSolution = move.solution as SessionAssistant.BombSolution;
                    foreach (var s in bombSolution.slots)
                    {
                        if (cond(s))
                        {
                            max++;
                        }
                    }

                    move.potencial += max * cost;
                    
                    continue;
                }

                var slt = FieldAssistant.main.GetSlot(move.solution.x, move.solution.y);
                if (slt && cond(slt))
                {
                    max++;
                }

                if (move.solution.h)
                {
                    for (var x = move.solution.x - move.solution.negH; x <= move.solution.x + move.solution.posH; x++)
                    {
                        if (x == move.solution.x)
                        {
                            continue;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(x, move.solution.y);
                        if (slt && cond(slt))
                        {
                            max++;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(x, move.solution.y + 1);
                        if (slt && cond(slt))
                        {
                            max++;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(x, move.solution.y - 1);
                        if (slt && cond(slt))
                        {
                            max++;
                        }
                    }
                }
                // These end checks run even when the match has no horizontal run; with negH and
                // posH at zero they test the pivot's left and right neighbours.
                slt = FieldAssistant.main.GetSlot(move.solution.x - move.solution.negH - 1, move.solution.y);
                if (slt && cond(slt))
                {
                    max++;
                }
                slt = FieldAssistant.main.GetSlot(move.solution.x + move.solution.posH + 1, move.solution.y);
                if (slt && cond(slt))
                {
                    max++;
                }

                if (move.solution.v)
                {
                    for (var y = move.solution.y - move.solution.negV; y <= move.solution.y + move.solution.posV; y++)
                    {
                        if (y == move.solution.y)
                        {
                            continue;
                        }

                        slt = FieldAssistant.main.GetSlot(move.solution.x, y);
                        if (slt && cond(slt))
                        {
                            max++;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(move.solution.x + 1, y);
                        if (slt && cond(slt))
                        {
                            max++;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(move.solution.x - 1, y);
                        if (slt && cond(slt))
                        {
                            max++;
                        }
                    }
                }
                
                slt = FieldAssistant.main.GetSlot(move.solution.x, move.solution.y - move.solution.negV - 1);
                if (slt && cond(slt))
                {
                    max++;
                }
                slt = FieldAssistant.main.GetSlot(move.solution.x, move.solution.y + move.solution.posV + 1);
                if (slt && cond(slt))
                {
                    max++;
                }
                
                move.potencial += max * cost;
            }
        }

        /// <summary>
        /// Uses the same shape as the simple block pass, but matched and adjacent cells count only
        /// stones at level 1, while blast areas count stones of every level.
        /// </summary>
        void CalcMovesPotencialForStoneDestroy(List<SessionAssistant.Move> moves, int cost = 1)
        {
            Predicate<Slot> cond = (s) => s.GetBlock() && s.GetBlock() is Stone && (s.GetBlock() as Stone).level == 1;
            foreach (var move in moves)
            {
                var max = 0;
                if (move.powerup)
                {
                    var bombSolution = move.solution as SessionAssistant.BombSolution;
                    foreach (var s in bombSolution.slots)
                    {
                        if (s.GetBlock() && s.GetBlock() is Stone)
                        {
                            max++;
                        }
                    }

                    move.potencial += max * cost;
                    
                    continue;
                }

                

                var slt = FieldAssistant.main.GetSlot(move.solution.x, move.solution.y);
                if (slt && cond(slt))
                {
                    max++;
                }

                if (move.solution.h)
                {
                    for (var x = move.solution.x - move.solution.negH; x <= move.solution.x + move.solution.posH; x++)
                    {
                        if (x == move.solution.x)
                        {
                            continue;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(x, move.solution.y);
                        if (slt && cond(slt))
                        {
                            max++;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(x, move.solution.y + 1);
                        if (slt && cond(slt))
                        {
                            max++;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(x, move.solution.y - 1);
                        if (slt && cond(slt))
                        {
                            max++;
                        }
                    }
                }
                slt = FieldAssistant.main.GetSlot(move.solution.x - move.solution.negH - 1, move.solution.y);
                if (slt && cond(slt))
                {
                    max++;
                }
                slt = FieldAssistant.main.GetSlot(move.solution.x + move.solution.posH + 1, move.solution.y);
                if (slt && cond(slt))
                {
                    max++;
                }

                if (move.solution.v)
                {
                    for (var y = move.solution.y - move.solution.negV; y <= move.solution.y + move.solution.posV; y++)
                    {
                        if (y == move.solution.y)
                        {
                            continue;
                        }

                        slt = FieldAssistant.main.GetSlot(move.solution.x, y);
                        if (slt && cond(slt))
                        {
                            max++;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(move.solution.x + 1, y);
                        if (slt && cond(slt))
                        {
                            max++;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(move.solution.x - 1, y);
                        if (slt && cond(slt))
                        {
                            max++;
                        }
                    }
                }
                
                slt = FieldAssistant.main.GetSlot(move.solution.x, move.solution.y - move.solution.negV - 1);
                if (slt && cond(slt))
                {
                    max++;
                }
                slt = FieldAssistant.main.GetSlot(move.solution.x, move.solution.y + move.solution.posV + 1);
                if (slt && cond(slt))
                {
                    max++;
                }
                
                move.potencial += max * cost;
            }
        }

        /// <summary>
        /// General form with separate predicates: matchCond for cleared cells, nearMatchCond for
        /// side and end neighbours, and explodeCond for blast slots. When explodeCond is null,
        /// powerup moves are scored by the shape code using their solution position instead.
        /// </summary>
        void CalcMovesPotencialForBlockDestroy(List<SessionAssistant.Move> moves, Predicate<Slot> matchCond, Predicate<Slot> nearMatchCond, Predicate<Slot> explodeCond = null, int cost = 1)
        {
            foreach (var move in moves)
            {
                var max = 0;
                if (move.powerup && explodeCond != null)
                {
                    var bombSolution = move.solution as SessionAssistant.BombSolution;
                    foreach (var s in bombSolution.slots)
                    {
                        if (explodeCond(s))
                        {
                            max++;
                        }
                    }

                    move.potencial += max * cost;
                    
                    continue;
                }

                var slt = FieldAssistant.main.GetSlot(move.solution.x, move.solution.y);
                if (slt && matchCond(slt))
                {
                    max++;
                }

                if (move.solution.h)
                {
                    for (var x = move.solution.x - move.solution.negH; x <= move.solution.x + move.solution.posH; x++)
                    {
                        if (x == move.solution.x)
                        {
                            continue;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(x, move.solution.y);
                        if (slt && matchCond(slt))
                        {
                            max++;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(x, move.solution.y + 1);
                        if (slt && nearMatchCond(slt))
                        {
                            max++;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(x, move.solution.y - 1);
                        if (slt && nearMatchCond(slt))
                        {
                            max++;
                        }
                    }
                }
                slt = FieldAssistant.main.GetSlot(move.solution.x - move.solution.negH - 1, move.solution.y);
                if (slt && nearMatchCond(slt))
                {
                    max++;
                }
                slt = FieldAssistant.main.GetSlot(move.solution.x + move.solution.posH + 1, move.solution.y);
                if (slt && nearMatchCond(slt))
                {
                    max++;
                }

                if (move.solution.v)
                {
                    for (var y = move.solution.y - move.solution.negV; y <= move.solution.y + move.solution.posV; y++)
                    {
                        if (y == move.solution.y)
                        {
                            continue;
                        }

                        slt = FieldAssistant.main.GetSlot(move.solution.x, y);
                        if (slt && matchCond(slt))
                        {
                            max++;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(move.solution.x + 1, y);
                        if (slt && nearMatchCond(slt))
                        {
                            max++;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(move.solution.x - 1, y);
                        if (slt && nearMatchCond(slt))
                        {
                            max++;
                        }
                    }
                }
                
                slt = FieldAssistant.main.GetSlot(move.solution.x, move.solution.y - move.solution.negV - 1);
                if (slt && nearMatchCond(slt))
                {
                    max++;
                }
                slt = FieldAssistant.main.GetSlot(move.solution.x, move.solution.y + move.solution.posV + 1);
                if (slt && nearMatchCond(slt))
                {
                    max++;
                }
                
                move.potencial += max * cost;
            }
        }

        void CalcMovesPotencialForIceDestroy(List<SessionAssistant.Move> moves, int cost = 1)
        {
            foreach (var move in moves)
            {
                var max = 0;
                if (move.powerup)
                {
                    var bombSolution = move.solution as SessionAssistant.BombSolution;
                    foreach (var s in bombSolution.slots)
                    {
                        if (s.GetChip() && s.GetChip().GetAbility<IceAbility>() != null)
                        {
                            max++;
                        }
                    }

                    move.potencial += max * cost;
                    
                    continue;
                }

                var slt = FieldAssistant.main.GetSlot(move.solution.x, move.solution.y);
                if (slt && slt.GetChip() && slt.GetChip().GetAbility<IceAbility>() != null)
                {
                    max++;
                }

                if (move.solution.h)
                {
                    for (var x = move.solution.x - move.solution.negH; x <= move.solution.x + move.solution.posH; x++)
                    {
                        if (x == move.solution.x)
                        {
                            continue;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(x, move.solution.y);
                        if (slt && slt.GetChip() && slt.GetChip().GetAbility<IceAbility>() != null)
                        {
                            max++;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(x, move.solution.y + 1);
                        if (slt && slt.GetChip() && slt.GetChip().GetAbility<IceAbility>() != null)
                        {
                            max++;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(x, move.solution.y - 1);
                        if (slt && slt.GetChip() && slt.GetChip().GetAbility<IceAbility>() != null)
                        {
                            max++;
                        }
                    }
                }
                slt = FieldAssistant.main.GetSlot(move.solution.x - move.solution.negH - 1, move.solution.y);
                if (slt && slt.GetChip() && slt.GetChip().GetAbility<IceAbility>() != null)
                {
                    max++;
                }
                slt = FieldAssistant.main.GetSlot(move.solution.x + move.solution.posH + 1, move.solution.y);
                if (slt && slt.GetChip() && slt.GetChip().GetAbility<IceAbility>() != null)
                {
                    max++;
                }

                if (move.solution.v)
                {
                    for (var y = move.solution.y - move.solution.negV; y <= move.solution.y + move.solution.posV; y++)
                    {
                        if (y == move.solution.y)
                        {
                            continue;
                        }

                        slt = FieldAssistant.main.GetSlot(move.solution.x, y);
                        if (slt && slt.GetChip() && slt.GetChip().GetAbility<IceAbility>() != null)
                        {
                            max++;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(move.solution.x + 1, y);
                        if (slt && slt.GetChip() && slt.GetChip().GetAbility<IceAbility>() != null)
                        {
                            max++;
                        }
                        
                        slt = FieldAssistant.main.GetSlot(move.solution.x - 1, y);
                        if (slt && slt.GetChip() && slt.GetChip().GetAbility<IceAbility>() != null)
                        {
                            max++;
                        }
                    }
                }
                
                slt = FieldAssistant.main.GetSlot(move.solution.x, move.solution.y - move.solution.negV - 1);
                if (slt && slt.GetChip() && slt.GetChip().GetAbility<IceAbility>() != null)
                {
                    max++;
                }
                slt = FieldAssistant.main.GetSlot(move.solution.x, move.solution.y + move.solution.posV + 1);
                if (slt && slt.GetChip() && slt.GetChip().GetAbility<IceAbility>() != null)
                {
                    max++;
                }
                
                move.potencial += max * cost;
            }
        }

        void CalcMovesPotencialForLockDestroy(List<SessionAssistant.Move> moves, int cost = 1)
        {
            foreach (var move in moves)
            {
                var max = 0;
                if (move.powerup)
                {
                    move.potencial += max * cost;

                    continue;
                }

                var slt = FieldAssistant.main.GetSlot(move.solution.x, move.solution.y);

                if (move.solution.h)
                {
                    for (var x = move.solution.x - move.solution.negH; x <= move.solution.x + move.solution.posH; x++)
                    {
                        if (x == move.solution.x)
                        {
                            continue;
                        }

                        slt = FieldAssistant.main.GetSlot(x, move.solution.y);
                    }
                }

                if (move.solution.v)
                {
                    for (var y = move.solution.y - move.solution.negV; y <= move.solution.y + move.solution.posV; y++)
                    {
                        if (y == move.solution.y)
                        {
                            continue;
                        }

                        slt = FieldAssistant.main.GetSlot(move.solution.x, y);
                    }
                }

                move.potencial += max * cost;
            }
        }

        /// <summary>
        /// Builds two kinds of move for each bomb whose slot is not locked. One detonates in place,
        /// with from and to both set to the bomb's slot. The other swaps into each straight
        /// neighbour that CanMakeSwap allows, with the blast centred on that neighbour. Solution id
        /// -1 marks these moves as bombs for the scoring passes.
        /// </summary>
        List<SessionAssistant.Move> FindBombMoves()
        {
            var bombs = FieldAssistant.main.GetCachedItems(typeof(Bomb));
            var list = new List<SessionAssistant.Move>();

            foreach (Bomb b in bombs)
            {
                var slot = b.parentSlot.slot;

                if (SessionAssistant.IsSlotLocked(slot))
                {
                    continue;
                }

                // Each row of the explosion map is a (dx, dy) offset for the bomb's radius.
                // Offsets that land off the field give no slot and are dropped, so bombs near an
                // edge get smaller counts.
                var map = Constants.GetExplosionMap(b.Radius);
                var explodeSlots = new List<Slot>();
                for (var i = 0; i < map.GetLength(0); i++)
                {
                    var cuSlot = FieldAssistant.main.GetSlot(map[i, 0] + slot.x, map[i, 1] + slot.y);
                    if (!cuSlot)
                    {
                        continue;
                    }

                    explodeSlots.Add(cuSlot);
                }

                // The starting potencial is the blast size; the scoring passes add to it.
                list.Add(new SessionAssistant.Move
                {
                    powerup = true,
                    fromX = slot.x,
                    fromY = slot.y,
                    toX = slot.x,
                    toY = slot.y,
                    solution = new SessionAssistant.BombSolution
                    {
                        id = -1,
                        x = slot.x,
                        y = slot.y,
                        slots = explodeSlots.ToArray(),
                        count = explodeSlots.Count
                    },
                    potencial = explodeSlots.Count
                });
            }

            foreach (Bomb b in bombs)
            {
                var slot = b.parentSlot.slot;

                if (SessionAssistant.IsSlotLocked(slot))
                {
                    continue;
                }

                // Each straight side is tried; a missing neighbour reads as null and is skipped.
                foreach (Side side in Utils.straightSides)
                {
                    var slot2 = slot[side];

                    if (slot2 != null && SessionAssistant.CanMakeSwap(slot.x, slot.y, slot2.x, slot2.y))
                    {
                        var map = Constants.GetExplosionMap(b.Radius);
                        var explodeSlots = new List<Slot>();
                        for (var i = 0; i < map.GetLength(0); i++)
                        {
                            var cuSlot = FieldAssistant.main.GetSlot(slot2.x + map[i, 0], slot2.y + map[i, 1]);
                            if (!cuSlot)
                            {
                                continue;
                            }

                            explodeSlots.Add(cuSlot);
                        }

                        list.Add(new SessionAssistant.Move
                        {
                            powerup = true,
                            fromX = slot.x,
                            fromY = slot.y,
                            toX = slot2.x,
                            toY = slot2.y,
                            solution = new SessionAssistant.BombSolution
                            {
                                id = -1,
                                x = slot2.x,
                                y = slot2.y,
                                slots = explodeSlots.ToArray(),
                                count = explodeSlots.Count
                            },
                            potencial = explodeSlots.Count
                        });
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Builds moves for each rainbow whose slot is not locked, for every straight neighbour
        /// holding a chip that CanMakeSwap allows. The solution lists the slot of every chip in
        /// allChips with the neighbour's id. That id, rather than -1, lets the scoring passes tell
        /// rainbow moves from bomb moves.
        /// </summary>
        List<SessionAssistant.Move> FindRainbowMoves()
        {
            var rainbows = FieldAssistant.main.GetCachedItems(typeof(RainbowChip));
            var list = new List<SessionAssistant.Move>();

            foreach (RainbowChip r in rainbows)
            {
                var slot = r.parentSlot.slot;

                if (SessionAssistant.IsSlotLocked(slot))
                {
                    continue;
                }

                foreach (Side side in Utils.straightSides)
                {
                    if (slot[side] != null && slot[side].GetChip() && SessionAssistant.CanMakeSwap(slot.x, slot.y, slot[side].x, slot[side].y))
                    {
                        var explodeSlots = new List<Slot>();
                        // The neighbour chip's id decides which chips the rainbow would clear;
                        // their slots are taken from each chip's parentSlot.
                        var id = slot[side].GetChip().id;

                        foreach (Chip c in FieldAssistant.main.allChips)
                        {
                            if (c.id == id)
                            {
                                explodeSlots.Add(c.parentSlot.slot);
                            }
                        }

                        list.Add(new SessionAssistant.Move
                        {
                            powerup = true,
                            fromX = slot.x,
                            fromY = slot.y,
                            toX = slot[side].x,
                            toY = slot[side].y,
                            solution = new SessionAssistant.BombSolution
                            {
                                id = id,
                                x = slot[side].x,
                                y = slot[side].y,
                                slots = explodeSlots.ToArray(),
                                count = explodeSlots.Count
                            },
                            potencial = explodeSlots.Count,
                        });
                    }
                }
            }

            return list;
        }

        bool IsGnomeInSlot(int x, int y)
        {
            return false;
        }

        /// <summary>
        /// Adds chips of the given id from the four orthogonal neighbours of (x, y). Missing slots,
        /// empty slots and chips already in the list are skipped, and the cell itself is not
        /// checked.
        /// </summary>
        void AddChipsNear(List<Chip> toList, int x, int y, int id)
        {
            var s1 = FieldAssistant.main.GetSlot(x - 1, y);
            var s2 = FieldAssistant.main.GetSlot(x + 1, y);
            var s3 = FieldAssistant.main.GetSlot(x, y - 1);
            var s4 = FieldAssistant.main.GetSlot(x, y + 1);

            if (s1 && s1.GetChip() && s1.GetChip().id == id && !toList.Contains(s1.GetChip()))
            {
                toList.Add(s1.GetChip());
            }

            if (s2 && s2.GetChip() && s2.GetChip().id == id && !toList.Contains(s2.GetChip()))
            {
                toList.Add(s2.GetChip());
            }

            if (s3 && s3.GetChip() && s3.GetChip().id == id && !toList.Contains(s3.GetChip()))
            {
                toList.Add(s3.GetChip());
            }

            if (s4 && s4.GetChip() && s4.GetChip().id == id && !toList.Contains(s4.GetChip()))
            {
                toList.Add(s4.GetChip());
            }
        }

        /// <summary>
        /// Single-cell counterpart of AddChipsNear, used for the pivot cell; it adds the chip at
        /// (x, y) under the same id and duplicate checks.
        /// </summary>
        void AddChipIn(List<Chip> toList, int x, int y, int id)
        {
            var s = FieldAssistant.main.GetSlot(x, y);

            if (s && s.GetChip() && s.GetChip().id == id && !toList.Contains(s.GetChip()))
            {
                toList.Add(s.GetChip());
            }
        }
    }
}
