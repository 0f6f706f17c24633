/*
 * Moves the chip in its slot downward each time `GravityReaction` runs. It slides diagonally to
 * bottom-left, then bottom-right, but only when the slot straight below is missing or blocked;
 * otherwise it falls straight down, passing through passable slots. A diagonal slide also requires
 * that the target column cannot be refilled from above, judged by `LockedLine` and
 * `NotSlotGeneratorLine` walking up that column. Every move is a `SetChip` call on the target
 * slot, which rebinds the chip there. Instances register in `allSlotGravities`.
 */
using Match3Engine.Abilities;
using UnityEngine;

namespace Match3Engine
{
    public class SlotGravity : MonoBehaviour
    {
        public Slot slot;
        public SlotForChip slotForChip;
        public Chip chip;
        public bool shadow;

        private void Awake()
        {
            this.slot = base.GetComponent<Slot>();
            this.slotForChip = base.GetComponent<SlotForChip>();
            FieldAssistant.main.allSlotGravities.Add(this);
        }

        private void OnDestroy()
        {
            FieldAssistant.main.allSlotGravities.Remove(this);
        }

        private void Start()
        {
            this.Shading();
        }

        public static void Reshading()
        {
        }

        public void Shading()
        {
        }

        public void GravityReaction()
        {
            if (!SessionAssistant.main.CanIGravity())
            {
                return;
            }

            this.chip = this.slotForChip.GetChip();
            // A chip that has not yet reached this slot's position is left alone until it arrives.
            if (this.chip == null || base.transform.position != this.chip.transform.position)
            {
                return;
            }

            if (this.chip.LockGravity)
            {
                return;
            }

            if (this.slot.locked)
            {
                return;
            }

            if (this.chip.collapseToPowerup)
            {
                return;
            }

            if (this.slot.LockGravity)
            {
                return;
            }

            if (!this.SlideLeft() && !this.SlideRight())
            {
                Slot slot = this.slot.bottomSlot;
                if (slot && slot.gravity && !slot.waitChip &&
                    !slot.LockGravity &&
                    slot.GetChip() == null)
                {
                    // A passable slot never keeps the chip. `MoveBottom` carries it further down,
                    // and if that chain fails the chip stays put.
                    if (slot.passable)
                    {
                        this.MoveBottom(slot.bottomSlot);
                        return;
                    }
                    slot.SetChip(this.chip);
                }
            }
        }

        /// <summary>
        /// Follows `bottomSlot` recursively through passable slots and places the chip in the first
        /// empty, gravity-enabled, unlocked non-passable slot. It returns false when the chain
        /// reaches a missing, non-gravity, locked or occupied slot.
        /// </summary>
        private bool MoveBottom(Slot targetSlot)
        {
            if (targetSlot && targetSlot.gravity && !targetSlot.LockGravity &&
                targetSlot.GetChip() == null)
            {
                if (targetSlot.passable)
                {
                    return this.MoveBottom(targetSlot.bottomSlot);
                }
                targetSlot.SetChip(this.chip);
                return true;
            }

            return false;
        }

        private bool SlideLeft()
        {
            bool flag = false;
            Slot slot = this.slot.bottomLeftSlot;
            if (!SlotIsPortal(this.slot) && SlotSlideReady(slot))
            {
                // A slide is refused only when this slot's wall and the target's facing wall are
                // both present.
                if ((!SlotBlockWall(this.slot, Side.Left)) || (!SlotBlockWall(slot, Side.Right)))
                {
                    // Diagonal moves happen only while the straight path down is blocked.
                    if (SlotBlockGravity(this.slot.bottomSlot))
                    {
                        // The target must have no slot above, or a locked column above it, or pass
                        // the generator-line check.
                        if (!slot.topSlot || LockedLine(slot) || NotSlotGeneratorLine(slot))
                        {
                            // A further condition: the target's upper neighbour is missing, not
                            // passable, has nothing above it, or heads a locked column.
                            if (!slot.topSlot || !slot.topSlot.passable || !slot.topSlot.topSlot || LockedLine(slot.topSlot))
                            {
                                // Flipping the initial false makes the result true.
                                flag = !flag;
                                slot.SetChip(this.chip);
                            }
                        }
                    }
                }
            }

            return flag;
        }

        private bool SlideRight()
        {
            bool flag = false;
            Slot slot = this.slot.bottomRightSlot;
            if (!SlotIsPortal(this.slot) && SlotSlideReady(slot))
            {
                if ((!SlotBlockWall(this.slot, Side.Right)) || (!SlotBlockWall(slot, Side.Left)))
                {
                    if (SlotBlockGravity(this.slot.bottomSlot))
                    {
                        if (!slot.topSlot || LockedLine(slot) || NotSlotGeneratorLine(slot))
                        {
                            if (!slot.topSlot || !slot.topSlot.passable || !slot.topSlot.topSlot || LockedLine(slot.topSlot))
                            {
                                flag = !flag;
                                slot.SetChip(this.chip);
                            }
                        }
                    }
                }
            }

            return flag;
        }

        private bool SlotIsPortal(Slot target)
        {
            return target.GetPortal() && target.GetPortal().isInput;
        }

        private bool SlotBlockWall(Slot target, Side side)
        {
            return target.HasWall(side);
        }

        /// <summary>
        /// True for a missing slot, an immovable chip, an obstacle, a block, or a kangaroo or
        /// panther target ability.
        /// </summary>
        private bool SlotBlockGravity(Slot target)
        {
            return (!target ||
                    (target.GetChip() != null && !target.GetChip().move) ||
                    target.GetObstacle() ||
                    target.GetBlock() ||
                    target.GetAbility<KangarooTargetAbility>() ||
                    target.GetAbility<PantherTargetAbility>());
        }

        /// <summary>
        /// The target must be an empty, non-passable, gravity-enabled, unlocked slot that is not a
        /// generator of either kind and has either no portal or an input portal.
        /// </summary>
        private bool SlotSlideReady(Slot target)
        {
            return (target && target.gravity && !target.LockGravity &&
                    !target.passable && target.GetChip() == null &&
                    !target.gameObject.GetComponent<SlotGenerator>() &&
                    !target.GetAbility<SpecialSlotGenerationAbility>() &&
                    (!target.GetPortal() || target.GetPortal().isInput));
        }

        /// <summary>
        /// Walks up from `slot`. At each empty slot whose upper neighbour holds no falling chip,
        /// the result becomes whether that neighbour can produce one: a generator, a special
        /// generation ability, or a portal connected to an unlocked gravity slot. The walk ends at
        /// the top or on the first false.
        /// </summary>
        private bool NotSlotGeneratorLine(Slot slot)
        {
            bool result = true;
            while (slot && slot.topSlot && result)
            {
                if (slot.GetChip() == null && CantGravitySlot(slot.topSlot))
                {
                    result = (slot.topSlot.gameObject.GetComponent<SlotGenerator>() ||
                              slot.topSlot.GetAbility<SpecialSlotGenerationAbility>() ||
                              (slot.topSlot.GetPortal() && slot.topSlot.GetPortal().Connected.slot.gravity &&
                               !slot.topSlot.GetPortal().Connected.slot.locked));
                }
                slot = slot.topSlot;
            }
            return result;
        }

        /// <summary>
        /// Walks up while the current slot is empty and its upper neighbour holds no falling chip
        /// or is passable. Each step records whether that neighbour holds a colored item, obstacle,
        /// block, gravity lock or locked chip. It stops on the first true, on a generator with no
        /// lock, or on an occupied slot, so an occupied start returns false.
        /// </summary>
        private bool LockedLine(Slot slot)
        {
            bool result = false;
            Slot slot2 = slot;
            while (slot2.topSlot)
            {
                if (slot2.GetChip() == null && slot2.topSlot)
                {
                    if (CantGravitySlot(slot2.topSlot) || slot2.topSlot.passable)
                    {
                        result = (slot2.topSlot.GetColoredItem() || slot2.topSlot.GetObstacle() ||
                                  slot2.topSlot.GetBlock() || slot2.topSlot.LockGravity ||
                                  (slot2.topSlot.GetChip() != null && slot2.topSlot.GetChip().LockGravity));
                        if (!result && slot2.topSlot.GetComponent<SlotGenerator>() != null)
                        {
                            result = false;
                            slot2 = null;
                        }
                        if (slot2 != null)
                        {
                            slot2 = slot2.topSlot;
                        }
                        if (slot2 == null || result)
                            break;
                        continue;
                    }
                }
                break;
            }
            return result;
        }
        
        /// <summary>
        /// True for an empty slot, or one whose chip is gravity-locked, has `LockAbility`, or sits
        /// in a slot with `HoneyAbility`.
        /// </summary>
        private bool CantGravitySlot(Slot slot)
        {
            return (slot.GetChip() == null || (slot.GetChip() != null &&
                                               (slot.GetChip().LockGravity || slot.GetChip().GetAbility<LockAbility>() || slot.GetAbility<HoneyAbility>())));
        }
    }
}
