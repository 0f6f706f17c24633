/*
 * Moves one hidden animal across block chips between turns. When the moves count drops, it waits
 * for the session; if the animal's block is open and no walk is running, it picks a path. The hide
 * animation runs first and its callback starts MoveByPath. Each finished move calls MoveByPath
 * again, until a step with no block chip ends the walk through FinishProcess and the appear
 * animation. isProcessing keeps a second walk from starting meanwhile, and the animal is collected
 * when the block under it is removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Match3Engine.Core.EventSystem;
using Match3Engine.Utility;
using UnityEngine;

namespace Match3Engine
{
    public class HiddenAnimalAI : MonoBehaviour, Abilities.IHiddenAnimalBlockChipHandler, IEventHandler
    {
        /// <summary>
        /// Set when a walk starts, and cleared by FinishProcess or OnRemove.
        /// </summary>
        private bool isProcessing;

        [SerializeField]
        private Abilities.HiddenAnimalAbility owner;

        /// <summary>
        /// Caps the walk length in slots, counting the start, and also sets the Manhattan reach of
        /// the fallback search.
        /// </summary>
        [SerializeField]
        private int step = 3;

        [SerializeField]
        private HiddenAnimalPathFinder pathFinder;

        /// <summary>
        /// The chosen walk, which begins with the animal's own slot.
        /// </summary>
        private List<Slot> path = new List<Slot>();

        private List<List<Slot>> paths = new List<List<Slot>>();

        private void OnEnable()
        {
            EventManager.AddHandler(this);
            SessionAssistant.OnMovesCountWasChanged += OnMovesChanged;
        }

        private void OnDisable()
        {
            EventManager.RemoveHandler(this);
            SessionAssistant.OnMovesCountWasChanged -= OnMovesChanged;
        }

        private void OnDestroy()
        {
            EventManager.RemoveHandler(this);
            SessionAssistant.OnMovesCountWasChanged -= OnMovesChanged;
        }

        private void OnMovesChanged(int prevMoves, int newMoves)
        {
            // Runs when the moves count goes down, for example from 12 to 11. An increase starts
            // nothing.
            if (prevMoves > newMoves)
            {
                StartProcess(MoveByPath);
            }
        }

        private void StartProcess(Action callback = null)
        {
            StartCoroutine(StartProcessRoutine(callback));
        }

        private IEnumerator StartProcessRoutine(Action callback = null)
        {
            yield return Utils.WaitFor(SessionAssistant.main.CanIWait, 0.25f);
            Abilities.HiddenAnimalBlockChip slotChip = owner.GetRoot() as Abilities.HiddenAnimalBlockChip;
            Slot slot = slotChip.parentSlot.slot;
            // A walk starts only when none is running, the animal's cell is open to the path
            // finder and its block is at level 1. The path also needs a slot beyond the start,
            // which is its first entry.
            if (!isProcessing && pathFinder.OpenPointPath(owner.X, owner.Y) && slotChip.IsOpen)
            {
                FindPath(slot);
                if (path.Count > 1)
                {
                    isProcessing = true;
                    owner.Hide(callback);
                }
            }
        }

        private void FinishProcess(Action callback = null)
        {
            isProcessing = false;
            owner.Appear(callback);
        }

        private bool FindHighLevelChips(Slot slot)
        {
            Chip chip = ((slot == null) ? null : slot.GetChip());
            Abilities.HiddenAnimalBlockChip hiddenAnimalBlockChip = chip as Abilities.HiddenAnimalBlockChip;
            // Preferred targets are hidden blocks (level above 1) with no animal inside.
            return hiddenAnimalBlockChip && hiddenAnimalBlockChip.Level > 1 && !hiddenAnimalBlockChip.IsAnimalInside;
        }

        private bool FindRandomLevelChips(Slot slot)
        {
            Abilities.HiddenAnimalBlockChip hiddenAnimalBlockChip = slot.GetChip() as Abilities.HiddenAnimalBlockChip;
            if (!hiddenAnimalBlockChip || hiddenAnimalBlockChip.IsAnimalInside)
            {
                return false;
            }
            // Fallback targets are blocks of any level with no animal, within step cells by
            // Manhattan distance. From (2,2) with step 3, (3,4) counts at distance 3 and (4,4) at
            // distance 4 does not.
            return Mathf.Abs(hiddenAnimalBlockChip.X - owner.X) + Mathf.Abs(hiddenAnimalBlockChip.Y - owner.Y) <= step;
        }

        private void FindPath(Slot slot)
        {
            // Both the candidate list and the member path are cleared, so slots left from an
            // earlier walk are dropped before new ones are appended.
            paths.Clear();
            this.path.Clear();
            List<Slot> slots = FieldAssistant.main.allSlots.FindAll(FindHighLevelChips);
            int i;
            Slot slot2;
            List<Slot> path;
            for (i = 0; i < slots.Count; i++)
            {
                slot2 = slots[i];
                path = new List<Slot>();
                // GetPath fills a new list from the target back to the start. An empty list means
                // there is no route.
                pathFinder.GetPath(slot, slot2, ref path);
                if (path.Count > 0)
                {
                    paths.Add(path);
                }
            }
            bool flag = false;
            if (paths.Count == 0)
            {
                flag = true;
                slots = FieldAssistant.main.allSlots.FindAll(FindRandomLevelChips);
                int j;
                Slot slot3;
                List<Slot> path2;
                for (j = 0; j < slots.Count; j++)
                {
                    slot3 = slots[j];
                    path2 = new List<Slot>();
                    pathFinder.GetPath(slot, slot3, ref path2);
                    if (path2.Count > 0)
                    {
                        paths.Add(path2);
                    }
                }
            }
            if (paths.Count == 0)
            {
                return;
            }
            // Hidden targets give the shortest route, the first found on ties. Fallback targets
            // give a random route. Reverse puts the animal's slot first.
            if (!flag)
            {
                int num = int.MaxValue;
                List<Slot> list = null;
                for (int k = 0; k < paths.Count; k++)
                {
                    if (num > paths[k].Count)
                    {
                        num = paths[k].Count;
                        list = paths[k];
                    }
                }
                if (list != null)
                {
                    this.path.AddRange(list);
                    this.path.Reverse();
                }
            }
            else
            {
                List<Slot> list2 = paths[UnityEngine.Random.Range(0, paths.Count)];
                if (list2 != null)
                {
                    this.path.AddRange(list2);
                    this.path.Reverse();
                }
            }
            // Trims the walk to step slots. A route [(2,2),(2,3),(2,4),(2,5)] with step 3 keeps
            // [(2,2),(2,3),(2,4)].
            if (this.path.Count > step)
            {
                this.path.RemoveRange(step, this.path.Count - step);
            }
            int index = 0;
            // Cuts the walk at the first slot holding another animal; the position check skips the
            // animal's own slot. In the trimmed example, an animal at (2,4) leaves [(2,2),(2,3)].
            for (int l = 0; l < this.path.Count; l++)
            {
                Abilities.HiddenAnimalBlockChip hiddenAnimalBlockChip = ((this.path[l] == null) ? null : this.path[l].GetChip() as Abilities.HiddenAnimalBlockChip);
                if (hiddenAnimalBlockChip && hiddenAnimalBlockChip.IsAnimalInside && (hiddenAnimalBlockChip.X != owner.X || hiddenAnimalBlockChip.Y != owner.Y))
                {
                    index = l;
                    break;
                }
            }
            if (index != 0)
            {
                this.path.RemoveRange(index, this.path.Count - index);
            }
        }

        private void MoveByPath()
        {
            // Each call takes the next slot of path. A slot without a block chip ends the walk and
            // the animal appears.
            Slot slot = this.path.Peek();
            Abilities.HiddenAnimalBlockChip hiddenAnimalBlockChip = ((slot == null) ? null : slot.GetChip() as Abilities.HiddenAnimalBlockChip);
            if (hiddenAnimalBlockChip)
            {
                owner.MoveTo(this.path.Dequeue(), OnMoveByPathCompleted);
            }
            else
            {
                FinishProcess();
            }
        }

        private void OnMoveByPathCompleted(Slot prevSlot, Slot newSlot)
        {
            // The next move starts before reparenting. The animal goes under the chip in newSlot,
            // or else the one in prevSlot, and is collected if neither slot has a chip.
            MoveByPath();
            Chip chip = newSlot.GetChip();
            Chip chip2 = prevSlot.GetChip();
            if (chip)
            {
                owner.transform.SetParent(chip.transform);
            }
            else if (chip2)
            {
                owner.transform.SetParent(chip2.transform);
            }
            else
            {
                owner.Collect();
            }
        }

        public void OnInit(Abilities.HiddenAnimalBlockChip chip)
        {
        }

        public void OnAttack(Abilities.HiddenAnimalBlockChip chip)
        {
        }

        public void OnRemove(Abilities.HiddenAnimalBlockChip chip)
        {
            // Collects the animal when the removed block is the one at its position, provided it
            // still has a root and this object is active. isProcessing is cleared so a later turn
            // can start a walk.
            if (owner.GetRoot() && chip.X == owner.X && chip.Y == owner.Y && base.gameObject.activeInHierarchy)
            {
                isProcessing = false;
                owner.Collect();
            }
        }
    }
}
