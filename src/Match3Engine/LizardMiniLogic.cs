/*
 * Moves and spawns the BallonChip pieces the code calls lizards. Each time
 * SessionAssistant.MovesCount drops, MainRoutine locks input and waits for the field to settle. It
 * then pushes every lizard one slot up, either by swapping with the chip above or by moving into
 * an empty slot above. Next, once a moves-left threshold is reached, it spawns new lizards from
 * LizardHole cells, falling back to ExtraLizardHole cells, within _maxOnField and the _total
 * target. Lizards with no slot above them are then checked for flying away.
 * SessionAssistant.main.animate and matching are raised and lowered in pairs around this work, and
 * _movingCounter counts the swap coroutines still running.
 */
using System.Collections;
using System.Collections.Generic;
using Match3Engine.Core.EventSystem;
using UnityEngine;

namespace Match3Engine
{
    public class LizardMiniLogic : LevelMiniLogic
    {
        private int _bornMoves;
        private int _rebornMoves;
        private int _maxOnField;
        private int _total;
        private bool wasBornOnLastMoves;
        private int movesToBorn;
        private int _bornCount;
        private int _prevMovesCount;
        /// <summary>
        /// The cached lists are taken once in Initialize and reused every turn.
        /// </summary>
        private List<MonoBehaviour> _cachedLizardHoleList;
        private List<MonoBehaviour> _cachedExtaLizardHoleList;
        private List<MonoBehaviour> _cachedLizardList;
        private List<MonoBehaviour> _cachedBlockedLizard;
        private int lastCachedLizardCount;
        private int _movingCounter = 0;
        private Match3Level.FieldData _fieldData;
        private float swapDuration = 0.2f;
        private Transporter transporterMain;

        public int NeedCollectCount => _total;

        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);
            _fieldData = fd;
            // The level counts as complete from the start; nothing in this class sets _complete
            // again.
            _complete = true;

            _bornMoves = fd.lizardSettings.bornMovesCount;
            _rebornMoves = fd.lizardSettings.reBornMovesCount;
            // movesToBorn is a moves-left threshold. With 20 moves and bornMovesCount 3 it is 17,
            // so spawning is allowed once MovesCount falls to 17 or lower. _bornMoves then holds
            // that same threshold instead of the setting.
            movesToBorn = SessionAssistant.MovesCount - _bornMoves;
            _bornMoves = movesToBorn;
            _maxOnField = fd.lizardSettings.maxOnField;
            _total = fd.lizardSettings.lizardLevelTarget;
            wasBornOnLastMoves = true;
            _prevMovesCount = SessionAssistant.MovesCount;
            // Lizards already on the field count as born, and their number is the baseline for the
            // next turn's removal check.
            _cachedLizardList = FieldAssistant.main.ForceCachedItemsList(typeof(BallonChip));
            lastCachedLizardCount = _cachedLizardList.Count;
            _bornCount = _cachedLizardList.Count;
            // Subscribed on every Initialize; any earlier handler is removed first.
            SessionAssistant.OnMovesCountWasChanged -= OnMovesCountChanged;
            SessionAssistant.OnMovesCountWasChanged += OnMovesCountChanged;

            // Without any LizardHole the routine is never started, so lizards neither move nor
            // spawn.
            if (FieldAssistant.main.HasCachedItems(typeof(LizardHole)))
            {
                _cachedLizardHoleList = FieldAssistant.main.GetCachedItems(typeof(LizardHole));
                _cachedExtaLizardHoleList = FieldAssistant.main.GetCachedItems(typeof(ExtraLizardHole));
                StartCoroutine(MainRoutine());
            }

            _movingCounter = 0;
        }

        /// <summary>
        /// Restores the threshold from the settings, but it zeroes _maxOnField and _total, so the
        /// spawn check (_bornCount &lt; _total) fails until Initialize runs again. base.ResetAll
        /// also stops MainRoutine.
        /// </summary>
        public override void ResetAll()
        {
            base.ResetAll();
            _bornMoves = _fieldData.lizardSettings.bornMovesCount;
            _rebornMoves = _fieldData.lizardSettings.reBornMovesCount;
            movesToBorn = SessionAssistant.MovesCount - _bornMoves;
            lastCachedLizardCount = 0;
            _maxOnField = 0;
            _total = 0;
            _bornCount = 0;
            _prevMovesCount = 0;
            wasBornOnLastMoves = true;
        }

        /// <summary>
        /// Polls every frame. A turn runs only when MovesCount drops below the last seen value; a
        /// rise only updates the stored value. Example: 15 to 14 runs one turn, while 14 to 19
        /// after bonus moves just records 19.
        /// </summary>
        protected override IEnumerator MainRoutine()
        {
            if (_cachedLizardHoleList == null) yield break;
            
            while (true)
            {
                if (!_failed && SessionAssistant.MovesCount > 0)
                {
                    if (SessionAssistant.MovesCount > _prevMovesCount)
                    {
                       _prevMovesCount = SessionAssistant.MovesCount;
                    }
                    else if (SessionAssistant.MovesCount < _prevMovesCount)
                    {
                        // Input stays locked for the whole turn and is released near its end,
                        // before the blocked-lizard check.
                        ControlAssistant.LockInput();

                        _prevMovesCount = SessionAssistant.MovesCount;
                        
                        // The main transporter, if there is one, must finish moving before lizards
                        // shift.
                        transporterMain = null;
                        if (FieldAssistant.main.GetCachedItems<Transporter>() != null)
                        transporterMain = FieldAssistant.main.GetCachedItems<Transporter>().Find(t => t.Main == true);

                        yield return new WaitForSeconds(0.1f);

                        yield return Utils.WaitFor(() => SessionAssistant.main.CanIWaitAndShow() && SessionAssistant.main.collapsing <= 0, 0.2f);
                        if (transporterMain != null)
                            yield return Utils.WaitFor(() => transporterMain.IsMoved == true, 0.07f);
                        
                        // These increments mark the turn as busy for the session and are matched
                        // by the decrements further down.
                        SessionAssistant.main.animate++;
                        SessionAssistant.main.matching++;

                        // Waits until no lizard is moving, detached from a slot or being
                        // destroyed.
                        yield return new WaitWhile(HasMovingLizards);

                        bool blockedLizard = false;
                        _cachedBlockedLizard = new List<MonoBehaviour>();
                        // A lizard moves up only into an unlocked slot above it. It swaps with a
                        // live non-empty chip there or moves into the slot if it is empty. Another
                        // lizard above blocks it for this turn. A lizard with no slot above is
                        // recorded as blocked.
                        foreach (BallonChip lizard in _cachedLizardList)
                        {
                            if (lizard.IsDestroing || lizard.parentSlot == null) continue;
                            Slot currentSlot = lizard.parentSlot.slot;
                            Slot topSlot = currentSlot.topSlot;
                            if (topSlot)
                            {
                                if (!SessionAssistant.IsSlotLocked(topSlot))
                                {
                                    Chip topChip = topSlot.GetChip();
                                    if (topChip != null)
                                    {
                                        if (!topChip.IsDestroing && topChip.chipType != Chip.ChipType.Empty)
                                            if (topChip as BallonChip == null)
                                                StartCoroutine(SwapTwoItems(lizard, topChip));
                                    }
                                    else
                                    {
                                        StartCoroutine(SwapOneItem(lizard, topSlot));
                                    }
                                }
                            }
                            else
                            {
                                blockedLizard = true;
                                _cachedBlockedLizard.Add(lizard);
                            }
                        }

                        // Every swap coroutine raises _movingCounter at its start and lowers it at
                        // its end, so this waits for all lizard moves started above.
                        yield return new WaitWhile(() => _movingCounter > 0);
                        // animate is released during the wait. matching == 1 means only this
                        // routine's own increment remains, so other matching has finished, and
                        // gravity == 0 means falling has stopped.
                        SessionAssistant.main.animate--;
                        // 0.15f time for "movement cascade delays" for other filling falls (After ballon process chain, refill spawned chip are late)
                        yield return Utils.WaitFor(() => SessionAssistant.main.matching == 1 && SessionAssistant.main.gravity == 0, 0.15f);
                        SessionAssistant.main.animate++;

                        // Spawning needs both unmet target and free room on the field.
                        if (_bornCount < _total && _cachedLizardList.Count < _maxOnField)
                        {
                            // A new countdown starts only after a turn in which something was born
                            // (wasBornOnLastMoves), and it is then fixed until the next spawn. If
                            // the lizard count fell since the last spawn, the wait is the full
                            // reborn count: 12 moves with reBorn 2 gives threshold 10. Otherwise
                            // the +1 shortens the wait by one move: 12 and 2 give 11.
                            if (_cachedLizardList.Count < lastCachedLizardCount && wasBornOnLastMoves)
                            {
                                movesToBorn = SessionAssistant.MovesCount - _rebornMoves;
                                wasBornOnLastMoves = false;
                            }
                            else if (_cachedLizardList.Count < _maxOnField && wasBornOnLastMoves)
                            {
                                movesToBorn = SessionAssistant.MovesCount - _rebornMoves + 1;
                                wasBornOnLastMoves = false;
                            }

                            if (SessionAssistant.MovesCount <= movesToBorn)
                            {
                                // Fills free room without exceeding the remaining target. With max
                                // 3, one on the field, target 10 and 9 born, the result is min(2,
                                // 1) = 1.
                                var addBallons = Mathf.Min(_maxOnField - _cachedLizardList.Count, _total - _bornCount);
                                AddLizardOnField(addBallons);
                            }
                        }

                        SessionAssistant.main.matching--;
                        SessionAssistant.main.animate--;
                        ControlAssistant.UnlockInput();
                        
                        // Blocked lizards are checked only after input is unlocked and the session
                        // reports it can wait.
                        if (blockedLizard)
                        {
                            yield return new WaitWhile(() => !SessionAssistant.main.CanIWait());
                            HasCanRunAwayLizards();
                        }
                    }

                    yield return null;
                }
                else
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Flies away each recorded blocked lizard whose column has no slot anywhere above it. It
        /// checks the next row and then scans up to FieldAssistant.height. Example: height 9 and a
        /// lizard at y 7 with no slot at 8 but a slot at 9 stays. The same lizard with nothing at 8
        /// or 9 flies away.
        /// </summary>
        private bool HasCanRunAwayLizards()
        {
            foreach (BallonChip lizard in _cachedBlockedLizard)
            {
                if (lizard.IsDestroing) continue;
                if (lizard.parentSlot == null) continue;
                Slot currentSlot = lizard.parentSlot.slot;
                Slot topSlot = FieldAssistant.main.GetSlot(currentSlot.x, currentSlot.y + 1);
                if (!topSlot)
                {
                    if (currentSlot.y + 2 <= FieldAssistant.height)
                    {
                        bool hasSlot = false;
                        for (int i = currentSlot.y + 2; i <= FieldAssistant.height; i++)
                        {
                            if (FieldAssistant.main.GetSlot(currentSlot.x, i))
                            {
                                hasSlot = true;
                                break;
                            }
                        }

                        if (!hasSlot)
                        {
                            StartCoroutine(FlyAwayBallon(lizard));
                        }
                    }
                    else
                    {
                        StartCoroutine(FlyAwayBallon(lizard));
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// Only the first call has any effect. Setting _failed also makes MainRoutine skip turns.
        /// </summary>
        private void ForceFailLevel()
        {
            if (_failed) return;

            _failed = true;

            StartCoroutine(ForceFailLevelRoutine());
        }

        /// <summary>
        /// The session is paused first, and then every ICoreTaskLogic runs its run-away routine in
        /// sequence.
        /// </summary>
        private IEnumerator ForceFailLevelRoutine()
        {
            SessionAssistant.main.PauseSession();
            yield return new WaitForSeconds(0.5f);
            yield return EventManager.GetSequence<ICoreTaskLogic>(
                x => x.LizzardRunAwayRoutine()
            );
        }

        /// <summary>
        /// Clears the failed flag and instantly moves each live lizard down up to steps rows. Each
        /// step targets the slot i rows below the starting slot, so from y 5 with steps 2 the
        /// targets are y 4 and then y 3. A lizard stops at a missing, swap-locked or session-locked
        /// slot, or at a chip with LockSwap. Each lizard must still have a parent slot.
        /// </summary>
        public void MoveLizardsDown(int steps)
        {
            _failed = false;

            foreach (BallonChip lizard in _cachedLizardList)
            {
                if (lizard.IsDestroing) continue;
                Slot target = null;
                Chip targetChip = null;
                bool break_flag = false;
                
                var slot = lizard.parentSlot.slot;
                for (int i = 1; i <= steps && !break_flag; i++)
                {
                    target = FieldAssistant.main.GetSlot(slot.x, slot.y - i);
                    if (target != null && target.LockSwap == false && !SessionAssistant.IsSlotLocked(target))
                    {
                        targetChip = target.GetChip();
                        if (targetChip != null)
                        {
                            if (targetChip.LockSwap == false)
                                Swap(lizard, targetChip);
                            else break_flag = true;
                        }
                        else
                        {
                            Swap(lizard, target);
                        }
                    }
                    else
                    {
                        break_flag = true;
                    }
                }
            }
        }

        /// <summary>
        /// Also true for lizards being destroyed, so WaitWhile holds until they settle.
        /// </summary>
        private bool HasMovingLizards()
        {
            foreach (BallonChip lizard in _cachedLizardList)
            {
                if (lizard.move || lizard.parentSlot == null || lizard.IsDestroing)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Needs at least one LizardHole. Holes are picked at random without repeats, and the loop
        /// ends early once every hole has been tried. A hole with a chip that cannot be replaced
        /// counts as a failed spawn; a replaceable chip is hidden and the lizard takes its place. A
        /// hole color of -1 means a random simple chip id.
        /// </summary>
        private void AddLizardOnField(int count)
        {
            List<MonoBehaviour> holeList = FieldAssistant.main.GetCachedItems(typeof(LizardHole));
            List<MonoBehaviour> alreadyUsedHoles = new List<MonoBehaviour>();
            MonoBehaviour holeComponent = holeList[Random.Range(0, holeList.Count)];
            int failedSpawnCount = 0;
            bool simpleSlotWithRock = false;

            for (var i = 0; i < count; i++)
            { 
                if (alreadyUsedHoles.Count >= holeList.Count) break;
                while (alreadyUsedHoles.Contains(holeComponent))
                    holeComponent = holeList[Random.Range(0, holeList.Count)];
                alreadyUsedHoles.Add(holeComponent);
                
                LizardHole cell = (holeComponent as LizardHole);
                
                if (cell.GetChip())
                {
                    if (cell.slot.LockReplace || cell.GetChip().LockReplace || !SessionAssistant.logic.CanReplaceItem(cell.GetChip().id))
                    {
                        failedSpawnCount++;
                        // simpleSlotWithRock records that a failure was caused by a lizard already
                        // on a hole; that case blocks the fallback below.
                        if (cell.GetChip() as BallonChip)
                            simpleSlotWithRock = true;
                        continue;
                    }
                    
                    cell.GetChip().HideChip();
                }

                FieldAssistant.main.GetNewLizard(cell.slot.x, cell.slot.y, cell.slot.transform.position, cell.color != -1 ? cell.color : ChipSet.GetRandomSimpleChipId());

                _bornCount++;
                wasBornOnLastMoves = true;
            }

            // Falls back to ExtraLizardHole only when every attempt failed. Example: with 3 holes
            // and count 1, if the one chosen hole holds a locked chip, failures equal count and
            // the fallback runs.
            if ((failedSpawnCount == holeList.Count && count >= holeList.Count) || (count == failedSpawnCount))
            {
                if (_cachedExtaLizardHoleList != null && _cachedExtaLizardHoleList.Count > 0)
                {
                    if (!simpleSlotWithRock)
                    {
                        holeList = _cachedExtaLizardHoleList;
                        holeComponent = holeList[Random.Range(0, holeList.Count)];
                        alreadyUsedHoles = new List<MonoBehaviour>();
                        for (var i = 0; i < count; i++)
                        {
                            // Extra holes stop spawning once the cached lizard list reaches
                            // _maxOnField. Occupied holes that cannot be used are skipped without
                            // being counted.
                            if (alreadyUsedHoles.Count >= holeList.Count || _cachedLizardList.Count == _maxOnField) break;
                            while (alreadyUsedHoles.Contains(holeComponent))
                                holeComponent = holeList[Random.Range(0, holeList.Count)];
                            alreadyUsedHoles.Add(holeComponent);

                            ExtraLizardHole cell = (holeComponent as ExtraLizardHole);

                            if (cell.GetChip())
                            {
                                if (cell.slot.LockReplace || cell.GetChip() as BallonChip || cell.GetChip().LockReplace || !SessionAssistant.logic.CanReplaceItem(cell.GetChip().id))
                                    continue;
                                
                                cell.GetChip().HideChip();
                            }

                            FieldAssistant.main.GetNewLizard(cell.slot.x, cell.slot.y, cell.slot.transform.position, cell.color != -1 ? cell.color : ChipSet.GetRandomSimpleChipId());

                            _bornCount++;
                            wasBornOnLastMoves = true;
                        }
                    }
                }
            }

            // Stored for the next turn's comparison that detects removed lizards.
            lastCachedLizardCount = _cachedLizardList.Count;
        }

        /// <summary>
        /// Animates the lizard and chip b trading slots over swapDuration seconds. Any lock or
        /// missing slot exits before _movingCounter is raised, so an early exit never leaves the
        /// counter held. The Unity null checks during the animation cope with either object being
        /// destroyed mid-move.
        /// </summary>
        private IEnumerator SwapTwoItems(BallonChip lizardChip, Chip b)
        {
            if (!lizardChip || !b) yield break;

            SlotForChip lizardSlot = lizardChip.parentSlot;
            SlotForChip slotB = b.parentSlot;

            if (lizardChip.parentSlot.slot.locked || b.parentSlot.slot.locked || lizardChip.LockGravity || b.LockGravity ||
                lizardChip.LockSwap)
            {
                yield break;
            }

            if (!lizardSlot || !slotB || lizardSlot.slot.LockGravity || slotB.slot.LockGravity ||
                lizardSlot.slot.LockSwap)
            {
                yield break;
            }

            _movingCounter++;
            
            var posA = lizardSlot.transform.position;
            var posB = slotB.transform.position;

            // waitChip is set on both slots until the chips are reassigned with SetChip at the
            // end.
            lizardSlot.slot.waitChip = true;
            slotB.slot.waitChip = true;

            float progress = 0f;
            AudioAssistant.Shot(AudioAssistant.Sound.Balloon_Move);
            while (progress < swapDuration)
            {
                if (lizardChip != null)
                {
                    lizardChip.transform.position = Vector3.Lerp(posA, posB, progress / swapDuration);
                }

                if (b != null)
                {
                    b.transform.position = Vector3.Lerp(posB, posA, progress / swapDuration);
                }

                progress += Time.deltaTime;
                yield return null;
            }

            if (lizardChip != null)
            {
                lizardChip.transform.position = posB;
                lizardChip.movementID = SessionAssistant.main.GetMovementID();
            }

            if (b != null)
            {
                b.transform.position = posA;
                b.movementID = SessionAssistant.main.GetMovementID();
            }

            lizardSlot.slot.waitChip = false;
            slotB.slot.waitChip = false;

            slotB.SetChip(lizardChip);
            lizardSlot.SetChip(b);

            _movingCounter--;
            SessionAssistant.EventCount++;
        }

        /// <summary>
        /// Animates lizard a into the empty slot sb and assigns it there. The loop stops early if
        /// the lizard is destroyed.
        /// </summary>
        private IEnumerator SwapOneItem(BallonChip a, Slot sb)
        {
            if (!a || !sb) yield break;

            if (a.parentSlot.slot.locked || sb.LockGravity)
            {
                yield break;
            }

            sb.waitChip = true;

            _movingCounter++;
            
            var slotA = a.parentSlot;
            var slotB = sb.GetComponent<SlotForChip>();

            if (!slotA)
            {
                Debug.Log("[LizardML.SwapOneItem] Chip not in slot!", a);
            }

            var posA = slotA.transform.position;
            var posB = sb.transform.position;

            float progress = 0f;
            AudioAssistant.Shot(AudioAssistant.Sound.Balloon_Move);
            while (progress < swapDuration)
            {
                if (a == null) break;
                a.transform.position = Vector3.Lerp(posA, posB, progress / swapDuration);
                progress += Time.deltaTime;
                yield return null;
            }

            if (a != null)
            {
                a.transform.position = posB;
                a.movementID = SessionAssistant.main.GetMovementID();
            }
            sb.waitChip = false;
            slotB.SetChip(a);

            _movingCounter--;
            SessionAssistant.EventCount++;
        }

        /// <summary>
        /// Instant versions of the swaps, used by MoveLizardsDown. waitChip is set and cleared
        /// within the same call.
        /// </summary>
        private void Swap(BallonChip itemChip, Slot targetSlot)
        {
            var oldSlot = itemChip.parentSlot.slot;

            oldSlot.waitChip = true;
            targetSlot.waitChip = true;

            itemChip.transform.position = targetSlot.transform.position;
            itemChip.movementID = SessionAssistant.main.GetMovementID();

            targetSlot.SetChip(itemChip);

            oldSlot.waitChip = false;
            targetSlot.waitChip = false;
        }

        private void Swap(BallonChip itemChip, Chip target)
        {
            var oldSlot = itemChip.parentSlot.slot;
            var newSlot = target.parentSlot.slot;

            oldSlot.waitChip = true;
            newSlot.waitChip = true;

            itemChip.transform.position = newSlot.transform.position;
            target.transform.position = oldSlot.transform.position;
            itemChip.movementID = SessionAssistant.main.GetMovementID();
            target.movementID = SessionAssistant.main.GetMovementID();

            oldSlot.SetChip(target);
            newSlot.SetChip(itemChip);

            oldSlot.waitChip = false;
            newSlot.waitChip = false;
        }

        /// <summary>
        /// Plays a fly-away effect whose prefab is chosen by the balloon id, moving it 20 units up
        /// and destroying the effect after the returned duration. The lizard is then removed from
        /// the cache and destroyed. _bornCount drops, so the target can be refilled: with target 5
        /// and 5 born, one fly-away reopens spawning.
        /// </summary>
        private IEnumerator FlyAwayBallon(BallonChip balloon)
        {
            balloon.destroing = !balloon.destroing;
            string prefabName = "BalloonFlyEffect_" + balloon.id;
            CustomSettingsFlyAnimation flyItem = ContentAssistant.main.GetItem<CustomSettingsFlyAnimation>(prefabName,
                balloon.parentSlot.transform.position);
            flyItem.SetSettings(balloon.flyAwaySettings);
            var duration = flyItem.FlyTo(balloon.parentSlot.transform.position + (Vector3.up * 1) * 20, Vector3.one, 1);
            InvokeHelper.Invoke(() =>
            {
                if (flyItem != null)
                {
                    Destroy(flyItem.gameObject);
                }
            }, duration);

            _cachedLizardList.Remove(balloon);
            _bornCount--;
            balloon.ParentRemove();
            Destroy(balloon.gameObject);
            yield return null;
        }
        
        
        private void OnDestroy()
        {
            SessionAssistant.OnMovesCountWasChanged -= OnMovesCountChanged;
        }

        /// <summary>
        /// Keeps the remaining wait unchanged when moves are added. With threshold 10 and 12 moves,
        /// going to 17 moves makes the threshold 15, still 2 moves away.
        /// </summary>
        public void OnMovesCountChanged(int prev, int now)
        {
            if (now > prev) // Moves count incremented
            {
                movesToBorn += now - prev; // offset on freezing time 
            }
        }
    }

}
