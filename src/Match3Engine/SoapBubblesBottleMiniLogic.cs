/*
 * Keeps a list of slots marked to receive a soap bubble ability later, with add, remove, contains
 * and count helpers for other code to call. It also records the bubbles present at start and the
 * collect logic, and always reports complete.
 */
using System.Collections.Generic;
using System.Linq;
using Match3Engine.Abilities;
using UnityEngine;

namespace Match3Engine
{
    public class SoapBubblesBottleMiniLogic : LevelMiniLogic 
    {
        private int _bornCount = 0;
        private CollectLevelLogic _collectLogic;
        private Match3Level.FieldData _fieldData;
        
        /// <summary>
        /// Duplicates are allowed, and Remove drops only the first match, so a slot added twice
        /// needs two removes.
        /// </summary>
        private List<Slot> _futureSoapBubbleAbilitySlots = new List<Slot>();

        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);
            _fieldData = fd;
            var cachedSoapBubbles = FieldAssistant.main.GetCachedItems(typeof(SoapBubbleAbility));
            // A missing cache counts as zero bubbles.
            _bornCount = cachedSoapBubbles == null ? 0 : cachedSoapBubbles.Count;
            _collectLogic = SessionAssistant.logic as CollectLevelLogic;
        }

        public override void ResetAll()
        {
            base.ResetAll();
            _bornCount = 0;
            // ResetAll also empties the marked slots.
            _futureSoapBubbleAbilitySlots.Clear();
        }

        public void AddFutureAbilitySlot(Slot slot)
        {
            _futureSoapBubbleAbilitySlots.Add(slot);
        }

        public void RemoveFutureAbilitySlot(Slot slot)
        {
            _futureSoapBubbleAbilitySlots.Remove(slot);
        }

        public bool ContainsFutureAbilitySlot(Slot slot)
        {
            return _futureSoapBubbleAbilitySlots.Contains(slot);
        }

        public int GetFutureAbilitySlotCount()
        {
            return _futureSoapBubbleAbilitySlots.Count;
        }

        public override bool IsComplete
        {
            get {
                return true;
            }
        }
    }
}
