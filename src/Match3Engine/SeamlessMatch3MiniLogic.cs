/*
 * Slides a match-3 board sideways into a chain of follow-on levels, in one of two modes chosen by
 * the level's next-level settings. In column mode, MoveField shifts the cell grid left by whole
 * columns: columns are pulled from a weighted-random next level, slots that scroll off are
 * destroyed, slots for the fresh columns are built, and the shared slot folder is tweened. In
 * all-levels mode, ShowAllLevelPartsRoutine builds every level reached through the first successor
 * of each level, places each one further right, and scrolls back to the first.
 * MoveFieldToNextLevel then steps through those levels by swapping snapshotted state into
 * FieldAssistant. Both modes lock input and pause gravity and play while tweens run.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Match3Engine.Abilities;
using UnityEngine;
using Match3Level;

namespace Match3Engine
{
    public class SeamlessMatch3MiniLogic : LevelMiniLogic
    {
        /// <summary>
        /// Length in seconds of each slot and folder tween, and the base for waits in the move
        /// routines.
        /// </summary>
        [SerializeField]
        private float SLOT_FLY_DURATION = 1.5f;
        /// <summary>
        /// Horizontal step that separates generated levels and that new slots are placed off to the
        /// right by before they slide in.
        /// </summary>
        [SerializeField]
        private float SLOT_MOVE_DISTANCE = 15f;
        /// <summary>
        /// Easing for the opening scroll across all generated levels.
        /// </summary>
        public Ease easyLevelParts = Ease.Linear;
        /// <summary>
        /// Scales that opening scroll: its duration is SLOT_FLY_DURATION times the number of levels
        /// times this value.
        /// </summary>
        public float moveAllLevelsSpeed = 0.5f;
        /// <summary>
        /// Handles of the running coroutines; a non-null handle makes later calls go through the
        /// stop-and-restart branch.
        /// </summary>
        private Coroutine moveFieldRoutine;
        private Coroutine moveToNextLevelRoutine;
        private Coroutine showAllLevelPartsRoutine;
        /// <summary>
        /// True while cells and slots are being shifted, so calls arriving then are ignored rather
        /// than restarting the routine.
        /// </summary>
        private bool isMove;
        private FieldData currentLevel;
        private FieldData nextLevel;
        /// <summary>
        /// Refers to the same array as FieldAssistant.main.cellsData at Initialize, so shifting
        /// columns here changes the assistant's cell grid in place.
        /// </summary>
        private LineData[] currentCellsData;
        private MoveDirection moveDirection;
        private bool moveAllLevel;

        private List<Slot> oldSlots = new List<Slot>();
        private List<Slot> newSlots = new List<Slot>();

        /// <summary>
        /// Working list of slots that survive the current shift; GenerateNewSlots checks it before
        /// creating a slot and then adds the new ones to it.
        /// </summary>
        private List<Slot> slots = new List<Slot>();

        /// <summary>
        /// Snapshots for all-levels mode: index 0 is the starting level, followed by each chained
        /// level in order.
        /// </summary>
        private List<LevelMainInform> alreadyGeneratedLevels = new List<LevelMainInform>();

        private FieldAssistant _fieldAssistant;

        /// <summary>
        /// Levels reached by following the first successor from the current level, in order.
        /// </summary>
        private List<FieldData> nextLevelsData;
        /// <summary>
        /// Running horizontal offset. It grows by SLOT_MOVE_DISTANCE for each level generated or
        /// stepped to, and is reset to one step after the opening scroll.
        /// </summary>
        private float slotMoveDistance;

        /// <summary>
        /// Columns shifted so far in column mode, or the summed widths of chained levels in
        /// all-levels mode. MoveOldAndNewSlot uses it to place the folder.
        /// </summary>
        private int movesCount = 0;

        public FieldData NextLevelData => nextLevel;
        public MoveDirection MoveDirection => moveDirection;
        public bool MoveAllLevel => moveAllLevel;
        /// <summary>
        /// Index of the next column to take from nextLevel; once it equals that level's width, a
        /// new next level is picked.
        /// </summary>
        private int nextLevelOffset;
        /// <summary>
        /// Set once GetNextLevel has chosen from currentLevel, so later calls choose from nextLevel
        /// instead.
        /// </summary>
        private bool init = false;
        /// <summary>
        /// Index into alreadyGeneratedLevels of the level being played.
        /// </summary>
        private int choosedField;
        /// <summary>
        /// Set after the first Initialize, so ShowAllLevelParts is started from Initialize at most
        /// once.
        /// </summary>
        private bool isInit = false;
        /// <summary>
        /// Snapshot of FieldAssistant's per-level state (field, data, slot lookup and item lists),
        /// so a level can be swapped back in.
        /// </summary>
        [Serializable]
        private class LevelMainInform
        {
            public Match3Level.FieldData fieldData;
            public Field field;
            public List<Chip> allChips = new List<Chip>();
            public List<Slot> allSlots = new List<Slot>();
            public List<SlotForChip> allSlotsForChip = new List<SlotForChip>();
            public List<SlotGravity> allSlotGravities = new List<SlotGravity>();
            public List<SlotGenerator> allSlotGenerators = new List<SlotGenerator>();
            public Dictionary<Type, List<MonoBehaviour>> allOther = new Dictionary<Type, List<MonoBehaviour>>();
            public Dictionary<Vector2, Slot> slots = new Dictionary<Vector2, Slot>(100, new Vector2EqualityComparer());
        }
        /// <summary>
        /// Reads the current board from FieldAssistant.main and the move settings from fd, then
        /// clears the slot lists and preselects the first next level. In all-levels mode it also
        /// starts the opening sequence, on the first call only.
        /// </summary>
        public override void Initialize(FieldData fd)
        {
            base.Initialize(fd);

            currentLevel = FieldAssistant.main.fieldData;
            currentCellsData = FieldAssistant.main.cellsData;


            moveDirection = fd.nextLevelSettings.moveDirection;
            moveAllLevel = fd.nextLevelSettings.MoveAllLevel;

            oldSlots = new List<Slot>();
            newSlots = new List<Slot>();
            slots = new List<Slot>();
            _fieldAssistant = FieldAssistant.main;

            movesCount = 0;

            // First call: nextLevel is null and init is false, so the candidate comes from
            // currentLevel's successors.
            GetNextLevel();

            slotMoveDistance = SLOT_MOVE_DISTANCE;

            if(moveAllLevel&&!isInit)
            { 
                ShowAllLevelParts();
            }
            isInit = true;
        }

        /// <summary>
        /// Shifts the board by up to amount columns in column mode; returns at once in all-levels
        /// mode. While a shift is running (isMove) the call is dropped.
        /// </summary>
        public void MoveField(int amount)
        {
            if (MoveAllLevel)
            {
                return;
            }
            // A handle that is still set while not moving (for example after the routine stopped
            // early with no next level) is stopped and replaced, unlocking input first in case it
            // was left locked.
            if (moveFieldRoutine != null)
            {
                if (!isMove)
                {
                    ControlAssistant.UnlockInput();
                    StopCoroutine(moveFieldRoutine);
                    moveFieldRoutine = this.StartCoroutine(MoveFieldRoutine(amount));
                }
            }
            else
            {
                moveFieldRoutine = this.StartCoroutine(MoveFieldRoutine(amount));
            }

        }

        /// <summary>
        /// Advances to the next pre-generated level, using the same drop-while-moving and
        /// stop-and-restart rules as MoveField.
        /// </summary>
        public void MoveFieldToNextLevel()
        {
            if (moveToNextLevelRoutine != null)
            {
                if (!isMove)
                {
                    ControlAssistant.UnlockInput();
                    StopCoroutine(moveToNextLevelRoutine);
                    moveToNextLevelRoutine = this.StartCoroutine(MoveToNextLevelRoutine());
                }
            }
            else
            {
                moveToNextLevelRoutine = this.StartCoroutine(MoveToNextLevelRoutine());
            }

        }

        /// <summary>
        /// Runs at most once per component, because showAllLevelPartsRoutine is never cleared. If
        /// the current level has no successors, nothing is generated and the board stays as it is.
        /// </summary>
        public void ShowAllLevelParts()
        {
            if (showAllLevelPartsRoutine == null)
            {

                alreadyGeneratedLevels = new List<LevelMainInform>();
                nextLevelsData = new List<FieldData>();
                GetNextLevels();

                if(nextLevelsData.Count == 0)
                {
                    return;
                }
                showAllLevelPartsRoutine = this.StartCoroutine(ShowAllLevelPartsRoutine());
            }
        }
        /// <summary>
        /// Follows only the first successor of each level until a level has none. For example,
        /// A→B→C fills the list with [B, C].
        /// </summary>
        void GetNextLevels()
        {
            FieldData finalLevel = currentLevel;
            while (finalLevel.nextLevelSettings.nextLevels != null && finalLevel.nextLevelSettings.nextLevels.Length > 0)
            {
                nextLevelsData.Add(finalLevel.nextLevelSettings.nextLevels[0].value.levelData);
                finalLevel = finalLevel.nextLevelSettings.nextLevels[0].value.levelData;
            }
        }
        
        
        /// <summary>
        /// Builds every chained level beside the current one, scrolls from the last back to the
        /// first, and then hides all but the first.
        /// </summary>
        protected IEnumerator ShowAllLevelPartsRoutine()
        {
            ControlAssistant.LockInput();
            slots = new List<Slot>();
            foreach (var item in _fieldAssistant.slots)
            {
                slots.Add(item.Value);
            }
            // Snaps chips onto their slots so the snapshot of level 0 has every chip at rest.
            foreach (var slot in slots)
            {
                if (slot.GetChip())
                {
                    slot.GetChip().transform.position = slot.transform.position;
                }
            }

            LevelMainInform nextLevel = GetLevelInform();
            alreadyGeneratedLevels.Add(nextLevel);
            choosedField = 0;

            for (int i = 0; i < nextLevelsData.Count; i++)
            {

                // The sum of the widths is used by MoveOldAndNewSlot if column moves happen later.
                if (moveDirection == MoveDirection.Right)
                {
                    movesCount += nextLevelsData[i].width;
                }

                // Emptying the working list makes GenerateNewSlots find no existing slot and
                // create one for every cell of this level.
                slots = new List<Slot>();

                // FieldAssistant collections get new instances instead of being cleared, so the
                // snapshot taken for the previous level keeps its own lists and dictionaries.
                _fieldAssistant.fieldData = nextLevelsData[i];
                _fieldAssistant.cellsData = _fieldAssistant.CopyLineData(_fieldAssistant.fieldData);
                _fieldAssistant.field = new Field(nextLevelsData[i].width, nextLevelsData[i].height);

                _fieldAssistant.allChips = new List<Chip>();
                _fieldAssistant.allOther = new Dictionary<Type, List<MonoBehaviour>>();
                _fieldAssistant.allSlots = new List<Slot>();
                _fieldAssistant.allSlotsForChip = new List<SlotForChip>();
                _fieldAssistant.allSlotGenerators = new List<SlotGenerator>();
                _fieldAssistant.allSlotGravities = new List<SlotGravity>();
                _fieldAssistant.slots = new Dictionary<Vector2, Slot>();
                // With the working list empty, this renames nothing.
                ChangeIndexOldSlots(nextLevelsData[i].width);
                // New slots are offset right by the current slotMoveDistance. With a step of 15,
                // the first chained level sits at +15 and the second at +30.
                GenerateNewSlots(nextLevelsData[i].width);
                CreateChips();
                UpdateBorders();

                MoveNewChipsToSlot();

                // Moves the next level one step further right.
                slotMoveDistance += SLOT_MOVE_DISTANCE;
                if (_fieldAssistant.allSlots.Count == 0)
                {
                    for (int j = 0; j < _fieldAssistant.allSlots.Count; j++)
                    {
                        _fieldAssistant.allSlotsForChip.Add(_fieldAssistant.allSlots[j].GetComponent<SlotForChip>());
                    }
                }
                LevelMainInform nextLevel2 = GetLevelInform();
                alreadyGeneratedLevels.Add(nextLevel2);
            }

            // Puts level 0 back into FieldAssistant as the playable board.
            SetNewLevelInfomr(alreadyGeneratedLevels[0]);
            _fieldAssistant.stopGravity = true;
            SessionAssistant.main.isPlaying = false;
            // Worked example with a step of 15 and two chained levels: slotMoveDistance is now 45,
            // so the folder goes to x = -30, which centres the last level (generated at +30).
            if (moveDirection == MoveDirection.Right)
            {

                _fieldAssistant.slotFolder.gameObject.transform.position = new Vector3(-slotMoveDistance + SLOT_MOVE_DISTANCE, _fieldAssistant.slotFolder.gameObject.transform.position.y, 0);

            }
            slotMoveDistance = SLOT_MOVE_DISTANCE;
            yield return Utils.WaitFor(() => SessionAssistant.main.IsFieldShown(), 0.5f);
            // Scrolls the folder back to x = 0 to bring level 0 to the centre. With three levels
            // in total the time is 1.5 × 3 × 0.5 = 2.25 s at the defaults.
            var tween = _fieldAssistant.slotFolder.gameObject.transform.DOMove(new Vector3(-0, 0, 0), SLOT_FLY_DURATION * alreadyGeneratedLevels.Count * moveAllLevelsSpeed).SetEase(easyLevelParts);
            yield return new WaitForSeconds(tween.Duration(true));
            // Slots of every level after the first are deactivated; MoveToNextLevelRoutine
            // reactivates them one level at a time.
            for (int i = 1; i < alreadyGeneratedLevels.Count; i++)
            {
                for (int j = 0; j < alreadyGeneratedLevels[i].allSlots.Count; j++)
                {
                    alreadyGeneratedLevels[i].allSlots[j].gameObject.SetActive(false);
                }
            }
            _fieldAssistant.stopGravity = false;
            SessionAssistant.main.isPlaying = true;
            ControlAssistant.UnlockInput();
            yield return null;

        }

        /// <summary>
        /// Does one column shift: waits until the session allows it, pauses gravity and play,
        /// shifts cells and slots, refreshes the mini logic and borders, then resumes.
        /// </summary>
        protected IEnumerator MoveFieldRoutine(int amount)
        {
            UpdateNextLevel();
            // Returns without locking input when the chain has run out, so nothing is paused.
            if (nextLevel == null){
                yield break;
            }
            ControlAssistant.LockInput();

            // Waits until the session reports CanIFinish, so the shift does not start while the
            // board is still settling.
            yield return Utils.WaitFor(() => SessionAssistant.main.CanIFinish(), 0.3f);

            _fieldAssistant.stopGravity = true;
            SessionAssistant.main.isPlaying = false;
            int realAmount = 0;
            isMove = true;
            if (nextLevel != null)
            {
                for (int i = 0; i < amount; i++)
                {
                    // Each successful call moves the grid one column. A call fails once no next
                    // level remains, so realAmount can be less than amount, or 0.
                    if (UpdateCells())
                    {
                        realAmount++;
                    }
                }
                movesCount += realAmount;
                UpdateSlots(realAmount);
            }
            // Wraps the shifted grid in a FieldData so the session logic can check mini logics
            // against the new board.
            FieldData newData = new FieldData();
            newData.lines = currentCellsData;
            SessionAssistant.logic.CheckMiniLogickRepeatedly(newData);

            // Waits slightly less than the slide, so borders are refreshed before the departing
            // slots are destroyed at SLOT_FLY_DURATION + 0.1 s. The border helpers skip those
            // slots.
            yield return new WaitForSeconds(SLOT_FLY_DURATION - 0.1f);



            UpdateBorders();

            yield return new WaitForSeconds(0.2f);
            _fieldAssistant.stopGravity = false;
            SessionAssistant.main.isPlaying = true;
            ControlAssistant.UnlockInput();
            isMove = false;
            moveFieldRoutine = null;

            yield return null;
        }

        /// <summary>
        /// Moves to the next pre-generated level. It swaps that level's snapshot into
        /// FieldAssistant, slides the folder one step left, hides the previous level and restarts
        /// the session.
        /// </summary>
        protected IEnumerator MoveToNextLevelRoutine()
        {
            ControlAssistant.LockInput();

            yield return Utils.WaitFor(() => SessionAssistant.main.CanIFinish(), 0.3f);

            _fieldAssistant.stopGravity = true;
            SessionAssistant.main.isPlaying = false;
            isMove = true;
            // Slots of the target level are activated before the slide so they are visible as the
            // folder moves.
            choosedField++;
            for (int i = 0; i < alreadyGeneratedLevels[choosedField].allSlots.Count; i++)
            {
                alreadyGeneratedLevels[choosedField].allSlots[i].gameObject.SetActive(true);
            }
            SetNewLevelInfomr(alreadyGeneratedLevels[choosedField]);
            // The first step slides the folder to -15, centring level 1, which was generated at
            // +15. slotMoveDistance then grows, so the next step targets -30.
            _fieldAssistant.slotFolder.gameObject.transform.DOMove(new Vector3(-slotMoveDistance, 0f, 0), SLOT_FLY_DURATION);
            yield return new WaitForSeconds(SLOT_FLY_DURATION);
            // The previous level is hidden only after the slide, so both levels are visible while
            // it runs.
            for (int i = 0; i < alreadyGeneratedLevels[choosedField - 1].allSlots.Count; i++)
            {
                alreadyGeneratedLevels[choosedField-1].allSlots[i].gameObject.SetActive(false);
            }
            slotMoveDistance += SLOT_MOVE_DISTANCE;
            _fieldAssistant.stopGravity = false;
            SessionAssistant.main.isPlaying = true;
            ControlAssistant.UnlockInput();
            isMove = false;
            moveFieldRoutine = null;

            // Restarts the session on the newly swapped-in board.
            SessionAssistant.main.RestartSession();

        }
        /// <summary>
        /// A new next level is picked when none is held or, moving right, when all of its columns
        /// have been used. For example, after 5 columns of a 5-wide level the offset is 5 and a
        /// successor of that level is chosen.
        /// </summary>
        private void UpdateNextLevel()
        {
            if (nextLevel == null || (moveDirection == MoveDirection.Right && nextLevelOffset == nextLevel.lines[0].cells.Length))
            {
                GetNextLevel();
            }
        }

        /// <summary>
        /// After the first call it picks from the successors of the level just used up. Once
        /// nextLevel becomes null, init is already true, so fd is null and nextLevel stays null
        /// from then on.
        /// </summary>
        private void GetNextLevel()
        {
            FieldData fd;
            if (nextLevel == null && !init)
            {
                fd = currentLevel;
                init = true;
            }
            else
            {
                fd = nextLevel;
            }
            if (fd == null || fd.nextLevelSettings.nextLevels == null || fd.nextLevelSettings.nextLevels.Length == 0)
            {
                nextLevel = null;
                return;
            }

            // Makes a weighted random choice among the successors and starts reading that level
            // from its first column.
            WeightedList<NextLevel> nextLevelList = GetNextLevelList(fd);
            nextLevel = nextLevelList.GetRandomWeightedItem().value.levelData;
            nextLevelOffset = 0;
        }
        /// <summary>
        /// Copies every successor entry into a WeightedList so one can be drawn by weight.
        /// </summary>
        private WeightedList<NextLevel> GetNextLevelList(FieldData fd)
        {
            WeightedList<NextLevel> nextLevelsList = new WeightedList<NextLevel>();
            foreach (NextLevel nextFD in fd.nextLevelSettings.nextLevels)
            {
                nextLevelsList.Add(nextFD);
            }
            return nextLevelsList;
        }

        /// <summary>
        /// Shifts one column in. Returns false without changing the grid when the chain has run
        /// out.
        /// </summary>
        private bool UpdateCells()
        {
            UpdateNextLevel();

            if (nextLevel == null)
            {
                return false;
            }
            MoveCells(currentCellsData);
            AddNewCells();
            return true;
        }

        /// <summary>
        /// Moving right, every row moves one column left and the old column 0 is dropped. For
        /// example, [A,B,C] becomes [B,C,C]; the repeated last cell is then overwritten by
        /// AddNewCells.
        /// </summary>
        private void MoveCells(LineData[] lineData)
        {
            if (moveDirection == MoveDirection.Right)
            {
                for (int x = 0; x < lineData[0].cells.Length - 1; x++)
                {
                    for (int y = 0; y < lineData.Length; y++)
                    {
                        lineData[y].cells[x] = lineData[y].cells[x + 1];
                    }
                }
            }

        }
        /// <summary>
        /// Fills the last column of currentCellsData, row by row, with column nextLevelOffset of
        /// nextLevel, then moves the offset on by one.
        /// </summary>
        private void AddNewCells()
        {
            if (moveDirection == MoveDirection.Right)
            {
                for (int i = 0; i < currentCellsData.Length; i++)
                {
                    currentCellsData[i].cells[currentLevel.width - 1] = nextLevel.GetCell(nextLevelOffset, i);
                }
            }
            nextLevelOffset++;
        }

        /// <summary>
        /// Two-dimensional version of the column shift: first MoveArray, then AddNewElementToArray.
        /// </summary>
        private void UpdateArray<T>(ref T[,] array, T[,] fromArray)
        {
            MoveArray(ref array);
            AddNewElementToArray(ref array, fromArray);
        }

        /// <summary>
        /// Moving right, it shifts along the first dimension by one, dropping index 0 and leaving
        /// the last index repeated.
        /// </summary>
        private void MoveArray<T>(ref T[,] array)
        {
            if (moveDirection == MoveDirection.Right)
            {
                for (int x = 0; x < array.GetLength(0) - 1; x++)
                {
                    for (int y = 0; y < array.GetLength(1); y++)
                    {
                        array[x, y] = array[x + 1, y];
                    }
                }
            }
        }
        private void AddNewElementToArray<T>(ref T[,] array, T[,] fromArray)
        {
            if (moveDirection == MoveDirection.Right)
            {
                for (int y = 0; y < array.GetLength(1); y++)
                {
                    array[array.GetLength(0) - 1, y] = array[0, y];
                }
            }
        }

        /// <summary>
        /// Rebuilds slots after a shift of amount columns. The order matters: departing slots must
        /// leave the working list before the survivors are reindexed, or they would be renamed to
        /// negative X and put back into the lookup.
        /// </summary>
        private void UpdateSlots(int amount)
        {
            slots = new List<Slot>();
            foreach (var slot in _fieldAssistant.slots)
            {
                slots.Add(slot.Value);
            }
            // Collects the slots in columns 0..amount-1, which scroll off.
            GetOldSlots(amount);

            foreach (Slot slot in oldSlots)
            {
                slots.Remove(slot);
            }
            // Survivors take their new coordinates before generation, so GenerateNewSlots reuses
            // them and creates slots only in the freed right-hand columns.
            ChangeIndexOldSlots(amount);
            GenerateNewSlots(amount);
            CreateChips();
            MoveNewChipsToSlot();
            MoveOldAndNewSlot(amount);
            // Recomputes backgrounds because an odd shift flips the parity of every X.
            UpdateSlotsBack();
        }

        /// <summary>
        /// Checkerboard background: the back is hidden on cells where X+Y is even, and on water.
        /// </summary>
        private void UpdateSlotsBack()
        {
            foreach (var slot in _fieldAssistant.slots)
            {
                if ((slot.Value.X + slot.Value.Y) % 2 == 0 || slot.Value.HasWater())
                {
                    slot.Value.DisableBack();
                }
                else
                {
                    slot.Value.EnableBack();
                }
            }
        }

        /// <summary>
        /// Moving right, the slots in columns below amount are the ones that will scroll off; they
        /// are recorded in oldSlots.
        /// </summary>
        private void GetOldSlots(int amount)
        {
            oldSlots = new List<Slot>();
            foreach (var slot in slots)
            {
                if (moveDirection == MoveDirection.Right && slot.X < amount)
                {
                    oldSlots.Add(slot);
                }
            }
        }

        /// <summary>
        /// Creates a slot for each existing or water cell that has none yet. It then rebuilds
        /// FieldAssistant's slot lookup and allSlots from the working list and reinitializes every
        /// slot.
        /// </summary>
        private void GenerateNewSlots(int amount)
        {

            newSlots = new List<Slot>();
            _fieldAssistant.slots = new Dictionary<Vector2, Slot>();
            for (int x = 0; x < _fieldAssistant.field.width; x++)
            {
                for (int y = 0; y < _fieldAssistant.field.height; y++)
                {
                    // Cell rows run top-down while slot y runs bottom-up, hence height - y - 1.
                    CellData cellData = FieldAssistant.main.GetCell(x, (_fieldAssistant.field.height - y - 1));
                    _fieldAssistant.field.slots[x, y] = cellData.exists || cellData.water;

                    if (_fieldAssistant.field.slots[x, y])
                    {

                        // A slot that was already reindexed to these coordinates is kept rather
                        // than duplicated.
                        if (slots.Find(sl => sl.X == x && sl.Y == y) == null)
                        {

                            Vector3 pos = new Vector3();
                            // Centres the grid: in a 9-wide field, x = 0 sits 4 slot offsets left
                            // of centre and x = 8 sits 4 to the right.
                            pos.x = -_fieldAssistant.slotOffset * (0.5f * (_fieldAssistant.field.width - 1) - x);
                            pos.y = -_fieldAssistant.slotOffset * (0.5f * (_fieldAssistant.field.height - 1) - y) + FieldAssistant.main.slotFolder.transform.position.y;
                            if (moveDirection == MoveDirection.Right)
                            {
                                // Starts the new slot one step to the right. MoveOldAndNewSlot
                                // then slides it left by the same distance.
                                pos.x += slotMoveDistance;
                            }
                            Slot slot = ContentAssistant.main.GetItem<Slot>("SlotEmpty", pos);
                            slot.name = "Slot_" + x + "x" + y;
                            slot.transform.parent = _fieldAssistant.slotFolder.transform;
                            slot.x = x;
                            slot.y = y;
                            slot.HideSelection();

                            if ((x + y) % 2 == 0 || cellData.water)
                            {
                                slot.DisableBack();
                            }
                            newSlots.Add(slot);
                            // Only birth cells keep their SlotGenerator, switched to auto; all
                            // other slots lose that component.
                            if (cellData.birth)
                            {
                                slot.GetComponent<SlotGenerator>().auto = true;
                            }
                            else
                            {
                                Destroy(slot.GetComponent<SlotGenerator>());
                            }
                        }
                    }
                }
            }


            slots.AddRange(newSlots);
            // Two slots with the same coordinates make Dictionary.Add throw, and the exception is
            // passed on.
            foreach (Slot slot in slots)
            {
                try
                {
                    _fieldAssistant.slots.Add(new Vector2(slot.X, slot.Y), slot);

                }
                catch (Exception)
                {
                    throw;
                }
            }

            _fieldAssistant.allSlots = new List<Slot>();
            _fieldAssistant.allSlots.AddRange(slots);
            foreach (var slot in _fieldAssistant.slots)
            {
                slot.Value.ReInitialize();
            }
        }

        /// <summary>
        /// Moving right, every slot in the working list moves amount columns left and is renamed to
        /// match.
        /// </summary>
        private void ChangeIndexOldSlots(int amount)
        {
            if (moveDirection == MoveDirection.Right)
            {
                foreach (Slot slot in slots)
                {
                    slot.x -= amount;
                    slot.name = "Slot_" + slot.X + "x" + slot.Y;
                }
            }

        }

        /// <summary>
        /// Tweens the folder to -slotOffset × movesCount and slides every departing and new slot
        /// left by slotMoveDistance. Departing slots are destroyed shortly after their slide ends.
        /// </summary>
        private void MoveOldAndNewSlot(int amount)
        {
            if (moveDirection == MoveDirection.Right)
            {
                Vector3 pos = new Vector3(-slotMoveDistance, 0, 0);

                int amountMoveCenter = movesCount;

                _fieldAssistant.slotFolder.gameObject.transform.DOMove(new Vector3(-_fieldAssistant.slotOffset * amountMoveCenter, 0f, 0), SLOT_FLY_DURATION);
                foreach (Slot slot in oldSlots)
                {
                    pos.y = slot.gameObject.transform.position.y;
                    pos.x = slot.gameObject.transform.position.x - slotMoveDistance;
                    slot.gameObject.transform.DOMove(pos, SLOT_FLY_DURATION);
                    // Each foreach iteration has its own slot variable, so each delayed call
                    // destroys the slot from its own iteration.
                    InvokeHelper.Invoke(() => Destroy(slot.gameObject), SLOT_FLY_DURATION + 0.1f);
                }

                foreach (Slot slot in newSlots)
                {
                    pos.y = slot.gameObject.transform.position.y;
                    pos.x = slot.gameObject.transform.position.x - slotMoveDistance;
                    slot.gameObject.transform.DOMove(pos, SLOT_FLY_DURATION);

                }
            }

        }

        private void CreateChips()
        {
            _fieldAssistant.CreateChips();
        }

        /// <summary>
        /// Refreshes the edge visuals of water, honey, panther paths and kangaroo paths after the
        /// layout has changed.
        /// </summary>
        private void UpdateBorders()
        {
            UpdateWaterBorder();
            UpdateHoneyBorder();
            UpdatePantherPathBorder();
            UpdateKangarooPathBorder();
        }

        private void UpdateWaterBorder()
        {
            var waters = _fieldAssistant.GetCachedItems<Water>();
            if (waters == null || waters.Count == 0)
            {
                return;
            }
            foreach (Water water in waters)
            {
                // Items on departing slots are skipped, since those slots are destroyed once their
                // slide ends.
                if (oldSlots.Find(s => s == water.slot) != null)
                {
                    continue;
                }
                water.Initialize();
            }
        }

        private void UpdateHoneyBorder()
        {
            var honeys = _fieldAssistant.GetCachedItems<HoneyAbility>();
            if (honeys == null || honeys.Count == 0)
            {
                return;
            }
            foreach (HoneyAbility honey in honeys)
            {
                if (oldSlots.Find(s => s == honey.slot) != null)
                {
                    continue;
                }
                honey.UpdateBorder();
            }
        }

        private void UpdatePantherPathBorder()
        {
            var pantherPaths = _fieldAssistant.GetCachedItems<PantherPathAbility>();
            if (pantherPaths == null || pantherPaths.Count == 0)
            {
                return;
            }
            foreach (PantherPathAbility path in pantherPaths)
            {
                if (oldSlots.Find(s => s == path.slot) != null)
                {
                    continue;
                }
                path.UpdateBorder();
            }
        }

        private void UpdateKangarooPathBorder()
        {
            var kangarooPaths = _fieldAssistant.GetCachedItems<KangarooPathAbility>();
            if (kangarooPaths == null || kangarooPaths.Count == 0)
            {
                return;
            }
            foreach (KangarooPathAbility path in kangarooPaths)
            {
                if (oldSlots.Find(s => s == path.slot) != null)
                {
                    continue;
                }
                path.UpdateBorder();
            }
        }

        /// <summary>
        /// Places each new slot's chip at its slot's current off-screen position, so chip and slot
        /// start together.
        /// </summary>
        private void MoveNewChipsToSlot()
        {
            foreach (Slot slot in newSlots)
            {
                if (slot.GetChip())
                {
                    slot.GetChip().transform.position = slot.transform.position;
                }
            }
        }
        /// <summary>
        /// Calls Destroy on every Slot recorded in the level snapshots, then calls ResetAll.
        /// </summary>
        private void OnDestroy()
        {
            if (alreadyGeneratedLevels != null)
            {
                for (int i = 0; i < alreadyGeneratedLevels.Count; i++)
                {
                    for (int j = 0; j < alreadyGeneratedLevels[i].allSlots.Count; j++)
                    {
                        Destroy(alreadyGeneratedLevels[i].allSlots[j]);
                    }
                }
            }
            ResetAll();
        }

        /// <summary>
        /// Complete only while the active level has no positive seamless goal and no first move has
        /// been made. It reads FieldAssistant.main.fieldData, which changes each time a level is
        /// swapped in.
        /// </summary>
        public override bool IsComplete
        {
            get
            {
                if (FieldAssistant.main.fieldData.nextLevelSettings.seamlessGoal > 0 || SessionAssistant.logic.IsFirstMoveMaked)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// The item lists are copied into new lists, while allOther, field, fieldData and the slot
        /// lookup are kept by reference. Because ShowAllLevelPartsRoutine assigns new instances
        /// rather than clearing, each snapshot stays separate.
        /// </summary>
        private LevelMainInform GetLevelInform()
        {
            LevelMainInform finalLevel = new LevelMainInform();
            finalLevel.allChips.AddRange(_fieldAssistant.allChips);
            finalLevel.allOther = _fieldAssistant.allOther;
            finalLevel.allSlots.AddRange(_fieldAssistant.allSlots);
            finalLevel.allSlotGenerators.AddRange(_fieldAssistant.allSlotGenerators);
            finalLevel.allSlotGravities.AddRange(_fieldAssistant.allSlotGravities);
            finalLevel.allSlotsForChip.AddRange(_fieldAssistant.allSlotsForChip);
            finalLevel.field = _fieldAssistant.field;
            finalLevel.fieldData = _fieldAssistant.fieldData;
            finalLevel.slots = _fieldAssistant.slots;
            return finalLevel;
        }

        /// <summary>
        /// Makes a snapshot the live board. Most collections are assigned by reference, so later
        /// play edits the snapshot's own lists; allSlots is copied into a new list.
        /// </summary>
        private void SetNewLevelInfomr(LevelMainInform inform)
        {
            _fieldAssistant.fieldData = inform.fieldData;
            // cellsData is rebuilt from the level's field data rather than taken from the
            // snapshot.
            _fieldAssistant.cellsData = _fieldAssistant.CopyLineData(_fieldAssistant.fieldData);
            _fieldAssistant.field = new Field(inform.field.width, inform.field.height);
            _fieldAssistant.allSlots = new List<Slot>();
            _fieldAssistant.allSlots.AddRange(inform.allSlots);
            _fieldAssistant.field = inform.field;
            _fieldAssistant.slots = new Dictionary<Vector2, Slot>();
            _fieldAssistant.slots = inform.slots;
            _fieldAssistant.allChips = inform.allChips;
            _fieldAssistant.allOther = inform.allOther;
            _fieldAssistant.allSlotGenerators = inform.allSlotGenerators;
            _fieldAssistant.allSlotGravities = inform.allSlotGravities;
            _fieldAssistant.allSlotsForChip = inform.allSlotsForChip;
        }
    }
}
