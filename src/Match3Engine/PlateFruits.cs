/*
 * A 2×2 plate chip holding eight collectible plate chips. Initialize must be called on the main
 * part once it sits in a slot. It caches the part, spawns the eight PlateChips under the spawn
 * points and places helper parts in the three neighbouring slots. Each helper is linked back to
 * the main part through SetBaseSettings and has its art hidden. Explosions and nearby matches on
 * any part are passed to the main part, where each hit pops and destroys one plate chip. When the
 * last chip is gone, the helpers and the main part are destroyed.
 */
using Core.InputModule.Handlers;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class PlateFruits : Chip
    {
        [SerializeField] protected List<GameObject> chipsSpawnPositions = null;

        protected Stack<Chip> spawnedChips = null;
        protected int itemsID = 0;
        protected int amountLeft = 0;

        protected PlateFruits mainPart = null;
        protected List<PlateFruits> otherParts = null;
        protected int mainNumber = 0;

        public bool IsMain { get; private set; }

        /// <summary>
        /// Turns a newly created plate into a helper part. IsMain stays false, so its hits are
        /// passed to mainPart.
        /// </summary>
        public void SetBaseSettings(int _mainNumber, PlateFruits _mainPart)
        {
            mainNumber = _mainNumber;
            mainPart = _mainPart;
            artRoot.SetActive(false);
        }

        protected override void Awake()
        {
            base.Awake();
        }

        public void Initialize()
        {
            FieldAssistant.main.CacheItem(this);

            IsMain = true;
            otherParts = new List<PlateFruits>();

            spawnedChips = new Stack<Chip>();
            // Counted after this plate is cached, so the first plate on the field gets 1. The
            // helper parts copy this number.
            mainNumber = FieldAssistant.main.GetCachedItems<PlateFruits>().Count;

            GenerateChips(8);
            SetOtherParts();

            artRoot.SetActive(true);
        }

        protected void GenerateChips(int amount)
        {
            Chip spawnedChip = null;
            GameObject newGO = null;

            for (int i = 0; i < amount; i++)
            {
                newGO = ContentAssistant.main.GetItem("PlateChip");
                // Needs at least amount spawn positions, because chip i is placed under position
                // i.
                newGO.transform.parent = chipsSpawnPositions[i].transform;
                newGO.transform.localPosition = Vector3.zero;

                spawnedChip = newGO.GetComponent<PlateChip>();
                // The layer offset runs downward: with amount 8, chip 0 gets its layer +8 and chip
                // 7 gets +1. Chip 7 is pushed last, so Attack pops it first.
                spawnedChip.SetLayer(spawnedChip.GetLayer() + amount - i);

                spawnedChips.Push(spawnedChip);
            }
        }

        protected override bool DoExplode(ExplosionInfo info)
        {
            if (IsMain)
            {
                // An isOnce explosion counts only when MovesCount has dropped below the last
                // counted value, so there is at most one hit per move. Other explosions always
                // count.
                if (info.isOnce)
                {
                    if (SessionAssistant.MovesCount < lastMovesCount)
                    {
                        lastMovesCount = SessionAssistant.MovesCount;
                        Attack();
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    Attack();
                    return true;
                }
            }
            else
            {
                if(info.isOnce)
                {
                    if (SessionAssistant.MovesCount < lastMovesCount)
                    {
                        lastMovesCount = SessionAssistant.MovesCount;
                        // The once-per-move check has already been applied on this part, so isOnce
                        // is cleared and the main part attacks without checking its own move
                        // count.
                        info.isOnce = false;
                        return mainPart.DoExplode(info);
                    }
                    else
                        return false;
                }
                else
                {
                    return mainPart.DoExplode(info);
                }
            }
        }

        protected override bool DoMatchNear(int nearId)
        {
            if (IsMain)
            {
                Attack();
                return true;
            }
            else
                return mainPart.DoMatchNear(nearId);
        }

        private void Attack()
        {
            // Does nothing when the stack is empty. The plate is removed straight after its last
            // chip is destroyed.
            if (spawnedChips.Count > 0)
            {
                spawnedChips.Pop().DestroyChip();

                if (spawnedChips.Count <= 0)
                {
                    RemovePlate();
                }
            }
        }

        protected void SetOtherParts()
        {
            Slot slotToSetPart = null;
            PlateFruits newPlateFruit = null;

            // Visits (X, Y), (X, Y-1), (X+1, Y) and (X+1, Y-1). The own slot is skipped, which
            // leaves three helper parts.
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j > -2; j--)
                {

                    slotToSetPart = FieldAssistant.main.GetSlot(parentSlot.slot.X + i, parentSlot.slot.Y + j);

                    if (slotToSetPart == parentSlot.slot)
                        continue;

                    if (slotToSetPart != null)
                    {
                        newPlateFruit = ContentAssistant.main.GetItem<PlateFruits>("PlateFruits", Vector3.zero);
                        newPlateFruit.name = "PlateFruits";
                        newPlateFruit.SetBaseSettings(mainNumber, this);
                        slotToSetPart.SetChip(newPlateFruit);
                        otherParts.Add(newPlateFruit);

                    }
                    else
                    {
                        Debug.Log("Slot_" + (parentSlot.slot.X + i) + "_" + (parentSlot.slot.Y + j) + " is null, cant set plate with fruits");
                        // Stops at the first missing slot and keeps any parts already placed.
                        return;
                    }
                }
            }
        }

        protected void RemovePlate()
        {
            for (int i = 0; i < otherParts.Count; i++)
            {
                // Each part is flagged as destroying at once, while Unity carries out the Destroy
                // only at the end of the frame.
                otherParts[i].destroing = true;
                Destroy(otherParts[i].gameObject);
            }

            Destroy(gameObject);
        }

        protected override void OnDestroy()
        {
            BaseDestroy();
        }

        private void BaseDestroy()
        {
            // Runs for the main part and the helper parts alike, and each one reports a block
            // destroy for its own slot. The gravity counter is lowered only if the chip was
            // moving.
            destroing = true;

            FieldAssistant.main.RemoveCachedItem(this);
            EventManager.Notify<IBlockDestroyEventHandler>(n => n.OnBlockDestroy(parentSlot.slot));

            Animating(false);

            if (move)
                SessionAssistant.main.gravity--;

            FieldAssistant.main.allChips.Remove(this);
            SessionAssistant.OnEventCountWasChanged -= StopFlashing;
            ChipSet.OnDestroy(this);
        }
    }
}
