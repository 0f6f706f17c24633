/*
 * Drives the whale killer chips (id 1025) of a collect level. After each spent move,
 * SetAllWhaleKillers scans the grid and lowers the stage of each whale killer not being destroyed.
 * Spots at stage 0 are gathered as free, and the colors of those that just dived are kept. Enough
 * free whale killers are then restarted, at random spots and colors, to cover what the collect
 * task still needs, capped by the level's amount setting. MainRoutine separately lists the
 * neighbouring slots of cached whale killers that also hold a 1025 chip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Match3Engine.Core.EventSystem;
using UnityEngine;

namespace Match3Engine
{
    public class WhaleKillerMiniLogic : LevelMiniLogic, IEventHandler
    {
        private CollectLevelLogic _collectLogic;
        /// <summary>
        /// Set only when the field cache has WaterNomadChip items, otherwise it stays null.
        /// </summary>
        private List<MonoBehaviour> _cachedWhaleKillerList;
        
        private Match3Level.FieldData m_fieldData;
        /// <summary>
        /// Cell coordinates, in cell rows rather than slot rows, of whale killers free to restart
        /// in the current scan.
        /// </summary>
        private List<Vector2> whaleKillerFreePoints;
        /// <summary>
        /// Colors of whale killers that dived in the current scan, reused before random fruit
        /// colors.
        /// </summary>
        private List<int> whaleKillerColor;

        /// <summary>
        /// Handle to the running scan, so a new move can stop an unfinished one.
        /// </summary>
        private Coroutine setAllWhaleKillersRoutine;

        private int _prevMovesCount = 0;
        private int _nowCollecting = 0;
        
        
        public override bool IsComplete
        {
            get
            {
                // Only the task for target 1025 counts. For example, need 6 and collected 6 give
                // 0, so it is complete.
                CollectingTask collectingTask = _collectLogic.TaskList.Find(x => x.TargetId == 1025);
                int remainingAmount = collectingTask.Need - collectingTask.Collected;
                if (remainingAmount <= 0)
                    return true;

                return false;
            }
        }

        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);
            m_fieldData = fd;
            whaleKillerFreePoints = new List<Vector2>();
            whaleKillerColor = new List<int>();
            // Registers with the event system. ResetAll removes it again.
            EventManager.AddHandler(this);
            if (FieldAssistant.main.HasCachedItems(typeof(WaterNomadChip)))
            {
                _cachedWhaleKillerList = FieldAssistant.main.GetCachedItems(typeof(WaterNomadChip));
            }

            _collectLogic = SessionAssistant.logic as CollectLevelLogic;
            SessionAssistant.OnMovesCountWasChanged += OnMovesChanged;
        }

        /// <summary>
        /// Also drops the event handler and the move listener, so after this no further scans
        /// start.
        /// </summary>
        public override void ResetAll()
        {
            base.ResetAll();
            _prevMovesCount = 0;
            _nowCollecting = 0;
            EventManager.RemoveHandler(this);
            SessionAssistant.OnMovesCountWasChanged -= OnMovesChanged;
        }

        /// <summary>
        /// Neighbouring slots of cached whale killers whose chip is also 1025, rebuilt on each
        /// MainRoutine run.
        /// </summary>
        private List<Slot> _avalableWhaleKillerMoveSlots = new List<Slot>();
        protected override IEnumerator MainRoutine()
        {
            // processing stays raised for the routine's whole span and is lowered at its end.
            SessionAssistant.main.processing++;
            
            yield return Utils.WaitFor(SessionAssistant.main.CanIWait, 0.3f);

            _avalableWhaleKillerMoveSlots.Clear();
            // A null cache is treated as an empty list.
            foreach (WaterNomadChip whaleKiller in _cachedWhaleKillerList ?? Enumerable.Empty<MonoBehaviour>())
            {
                foreach (var side in Utils.straightSides)
                {
                    // A neighbour is added only when it exists and its chip id is 1025.
                    Slot wk = FieldAssistant.main.GetSlot(whaleKiller.X, whaleKiller.Y);
                    if (wk[side] != null && wk[side].GetChip().id == 1025)
                    {
                        _avalableWhaleKillerMoveSlots.Add(wk[side]);
                    }
                }
            }

            SessionAssistant.main.processing--;
        }
        

        private void OnMovesChanged(int prevMoves, int newMoves)
        {
            // Only a spent move starts a scan. A running scan is stopped first, so two scans never
            // interleave.
            if (prevMoves > newMoves)
            {
                if(setAllWhaleKillersRoutine != null)
                    StopCoroutine(setAllWhaleKillersRoutine);
                setAllWhaleKillersRoutine = StartCoroutine(SetAllWhaleKillers());
            }

        }

        private IEnumerator SetAllWhaleKillers()
        {
            // Waits until gravity may run before reading the board.
            yield return Utils.WaitFor(SessionAssistant.main.CanIGravity, 0.1f);
            
            int mapWidth = m_fieldData.width;
            int mapHeight = m_fieldData.height;

            int whaleKillersOnLevel = 0;
            int diveCount = 0;
            var collectingCount = 0;
            var destroingCount = 0;
            
            whaleKillerFreePoints.Clear();
            whaleKillerColor.Clear();
            // One column per frame: the yield after each x spreads the scan over width frames.
            for (int x = 0; x < mapWidth; x++)
            {
                for (int y = 0; y < mapHeight; y++)
                {
                    //Назначаем кита
                    Match3Level.CellData cellData = FieldAssistant.main.GetCell(x, y);
                    if (cellData.id == 1025)
                    {
                        // Cell y maps to slot row height-y-1.
                        var wk = GetSlot(x, mapHeight - y - 1).GetChip() as WaterNomadChip;
                        // Whale killers being destroyed are not staged, but they count toward the
                        // needed amount as already on their way.
                        if (wk.IsDestroing)
                        {
                            destroingCount++;
                        }
                        else
                        {
                            // Stage 2 or more steps down one and stays active, counting as on the
                            // level. For example, stage 3 becomes 2.
                            if (wk.GetStage() >= 2)
                            {
                                wk.MinusStage();
                                whaleKillersOnLevel++;
                            }
                            else
                            {
                                // Stage 1 dives to 0, freeing its spot and keeping its color for
                                // reuse. Stage 0 is already a free spot.
                                if (wk.GetStage() == 1)
                                {
                                    diveCount++;
                                    wk.MinusStage();
                                    whaleKillerFreePoints.Add(new Vector2(x, y));
                                    whaleKillerColor.Add(wk.GetColor());
                                }
                                else
                                {
                                    whaleKillerFreePoints.Add(new Vector2(x, y));
                                }
                            }

                            // IsCollecting is tallied for every whale killer not being destroyed,
                            // including one that just dived.
                            if (wk.IsCollecting)
                            {
                                collectingCount++;
                            }
                        }
                    }
                }

                yield return null;
            }

            CollectingTask collectingTask = _collectLogic.TaskList.Find(x => x.TargetId == 1025);
            // The task's remaining need minus what is already in progress. For example, need 10,
            // collected 4, collecting 1 and destroying 1 leave 4.
            int wouldNeed = collectingTask.Need - collectingTask.Collected - collectingCount - destroingCount;
            
            // Capped by the level's amount: with amount 3, 4 becomes 3. A negative need becomes 0.
            var maxCount = Mathf.Clamp(wouldNeed,0,m_fieldData.whaleKillerSettings.amount);
            // Active whale killers count against the cap. For example, 3 allowed with 2 active
            // restarts 1.
            var finalCount = Mathf.Clamp(maxCount - whaleKillersOnLevel,0,maxCount);

            for (int i = 0; i < finalCount; i++)
            {
                // Stops early when there are fewer free spots than wanted.
                if (whaleKillerFreePoints.Count == 0)
                    break;

                // A random free spot is picked. It is removed after use, so no spot restarts twice
                // in one scan.
                int rnd = UnityEngine.Random.Range(0, whaleKillerFreePoints.Count);
                
                int x = Mathf.RoundToInt(whaleKillerFreePoints[rnd].x);
                int y = Mathf.RoundToInt(whaleKillerFreePoints[rnd].y);;
                
                var wk = GetSlot(x, mapHeight - y - 1).GetChip() as WaterNomadChip;
                
                int color;
                // Colors from whale killers that dived are used first, each picked at random and
                // then removed. After that, a random level fruit color is used.
                if (whaleKillerColor.Count > 0)
                {
                    color = whaleKillerColor[UnityEngine.Random.Range(0, whaleKillerColor.Count)];
                    whaleKillerColor.Remove(color);
                }
                else
                {
                    color = m_fieldData.fruits[UnityEngine.Random.Range(0, m_fieldData.fruits.Length)].num;
                }
                
                wk.SetStartStage(color, true);
                
                whaleKillerFreePoints.RemoveAt(rnd);
            }
        }

        public Slot GetSlot(int x, int y)
        {
            return FieldAssistant.main.GetSlot(x, y);
        }

        private void OnDestroy()
        {
            // ResetAll drops the event and move subscriptions.
            ResetAll();
        }
    }
}
