/*
 * Removes fruit box chips that have left their slot once a move has been spent. Initialize must
 * run before AddChip, since it creates the chip list and subscribes to move-count changes. Each
 * drop in the move count restarts one check routine. That routine waits until the session allows
 * finishing, destroys every registered chip no longer held by its slot, and then empties the list,
 * so chips must be registered again for later moves.
 */
using System.Collections;
using System.Collections.Generic;
using Match3Engine;
using UnityEngine;

namespace Match3Engine
{
    public class FruitBoxMiniLogic : LevelMiniLogic, Match3Engine.Core.EventSystem.IEventHandler
    {
        private List<Chip> allFruitBoxChips;
        private Coroutine fruitBoxRoutine = null;

        public FruitBoxMiniLogic()
        {            
        }

        public void AddChip(Chip chip)
        {
            allFruitBoxChips.Add(chip);
        }

        public override void Initialize(Match3Level.FieldData fd)
        {
            _playing = true;
            allFruitBoxChips = new List<Chip>();
            SessionAssistant.OnMovesCountWasChanged += OnMovesChanged;
        }

        public override bool IsComplete
        {
            get
            {               
                // Always reports complete, so this logic never holds back level completion.
                return true;
            }
        }


        public override void ResetAll()
        {
            base.ResetAll();
            allFruitBoxChips = new List<Chip>();
            SessionAssistant.OnMovesCountWasChanged -= OnMovesChanged;
        }

        void OnMovesChanged(int prevMoves, int newMoves)
        {
            if (prevMoves > newMoves)
            {
                if (fruitBoxRoutine != null)
                    StopCoroutine(fruitBoxRoutine);
                // Any earlier check is stopped first, so only one routine scans the list at a
                // time.
                fruitBoxRoutine = StartCoroutine(CheckChipsList());
            }
        }

        private IEnumerator CheckChipsList()
        {
            yield return Utils.WaitFor(SessionAssistant.main.CanIFinish, 0.2f);
            foreach (var chip in allFruitBoxChips)
            {
                if (chip != null && chip.gameObject != null)
                {
                    // A chip counts as displaced when its parent slot now holds another chip, or,
                    // when it has no parent slot, when its previous slot holds another chip.
                    if ((chip.parentSlot != null && chip.parentSlot.slot.GetChip() != chip) || (chip.parentSlot == null && chip.prevSlot != null && chip.prevSlot.slot.GetChip() != chip))
                        chip.DestroyChip(true);
                }
            }
            allFruitBoxChips.Clear();
        }

        private void OnDestroy()
        {
            ResetAll();
        }
    }
}
