/*
 * Binds one chip to a board slot and keeps the shared id grid `FieldAssistant.main.field.chips` in
 * step with that binding, writing the chip id or -1 at the slot's x,y. `SetChip` detaches the
 * current chip and pulls the incoming chip out of whatever slot held it, so a chip never sits in
 * two slots at once. `MatchAnaliz` builds two candidates. One is a square match found by
 * `CheckSquare`/`CheckMasks`, which leave the matching mask in `marker`. The other is a line match
 * counted by scanning equal-id matchable chips in four directions. It returns the candidate with
 * the higher potential. Instances register in `allSlotsForChip` in `Awake` and leave it in
 * `OnDestroy`.
 */
using Match3Engine.Logic.FieldAnalyzing.Common;
using UnityEngine;

namespace Match3Engine
{
    public class SlotForChip : MonoBehaviour
    {
        public Chip chip;
        public Slot slot;
        /// <summary>
        /// Overwritten by `CheckMasks` with each mask it tries, so after a successful check it
        /// holds the mask that matched, which `MatchAnaliz` reads right away.
        /// </summary>
        private MaskChipMarker marker;

        private void Awake()
        {
            this.slot = base.GetComponent<Slot>();
            FieldAssistant.main.allSlotsForChip.Add(this);
        }

        /// <summary>
        /// Gives the neighbouring slot on the given side by delegating to `slot.GetNearSlot`.
        /// </summary>
        public Slot this[Side index]
        {
            get { return this.slot.GetNearSlot(index); }
        }

        private void OnDestroy()
        {
            FieldAssistant.main.allSlotsForChip.Remove(this);
        }

        public Chip GetChip()
        {
            return this.chip;
        }

        /// <summary>
        /// The order matters: the old chip is unfocused, remembers this slot as `prevSlot` and
        /// loses its parent before the new one arrives. The `changes` counter rises on every call,
        /// including a null one that only empties the slot.
        /// </summary>
        public void SetChip(Chip c)
        {
            if (this.chip)
            {
                this.chip.OnUnfocused();
                this.chip.prevSlot = this;
                this.chip.parentSlot = null;
                this.chip = null;
            }

            int layer = this.slot.GetLayer();
            this.chip = c;
            SessionAssistant.main.changes++;
            if (this.chip == null)
            {
                FieldAssistant.main.field.chips[this.slot.x, this.slot.y] = -1;
            }
            else
            {
                this.chip.transform.parent = base.transform;
                // If the incoming chip still belongs to another slot, that slot's reference and
                // grid cell are cleared, and its old slot becomes `prevSlot`.
                if (this.chip.parentSlot)
                {
                    this.chip.prevSlot = this.chip.parentSlot;
                    this.chip.parentSlot.chip = null;
                    FieldAssistant.main.field.chips[this.chip.parentSlot.slot.x, this.chip.parentSlot.slot.y] = -1;
                }

                this.chip.parentSlot = this;
                this.chip.OnFocused();
                // Places the chip one layer above its slot so it draws over it.
                this.chip.SetLayer(layer + 1);
                FieldAssistant.main.field.chips[this.slot.x, this.slot.y] = this.chip.id;
            }
        }

        /// <summary>
        /// Returns null for an empty slot, an unmatchable chip, or when neither a square nor a line
        /// is found; otherwise returns the richer of the two candidates.
        /// </summary>
        public SessionAssistant.Solution MatchAnaliz()
        {
            Chip chip = this.GetChip();
            if (!chip)
            {
                return null;
            }

            if (!chip.IsMatcheble())
            {
                return null;
            }

            SessionAssistant.Solution solution = new SessionAssistant.Solution();
            SessionAssistant.Solution solution2 = new SessionAssistant.Solution();
            // `chip.parentSlot` is the slot `SetChip` assigned. A successful check leaves `marker`
            // set to the matched mask.
            if (this.CheckSquare(chip.parentSlot))
            {
                solution.isSquare = true;
                solution.marker = this.marker;
                solution.x = this.slot.x;
                solution.y = this.slot.y;
                solution.count = this.marker.GetAllChips(chip.X, chip.Y, FieldAssistant.main).Count;
                solution.id = chip.id;
                // A square scores four times the chip's own potential.
                solution.potencial += chip.GetPotencial() * 4;
            }

            int count = 0;
            int count2 = 0;
            int count3 = 0;
            int count4 = 0;
            int num = 0;
            int num2 = 0;
            int x = this.slot.x;
            int y = this.slot.y;
            int width = FieldAssistant.main.field.width;
            int height = FieldAssistant.main.field.height;
            // Each of the four scans starts at the neighbour and stops at the first missing slot,
            // empty slot, different id or unmatchable chip. `count2` is +x, `count4` is -x,
            // `count3` is +y and `count` is -y. `num2` sums horizontal potentials and `num`
            // vertical ones.
            x = this.slot.x + 1;
            while (x < width)
            {
                Slot slot = FieldAssistant.main.GetSlot(x, this.slot.y);
                if (!slot)
                {
                    break;
                }

                if (!slot.GetChip())
                {
                    break;
                }

                if (slot.GetChip().id != chip.id)
                {
                    break;
                }

                if (!slot.GetChip().IsMatcheble())
                {
                    break;
                }

                num2 += slot.GetChip().GetPotencial();
                count2++;
                x++;
            }

            x = this.slot.x - 1;
            while (x >= 0)
            {
                Slot slot2 = FieldAssistant.main.GetSlot(x, this.slot.y);
                if (!slot2)
                {
                    break;
                }

                if (!slot2.GetChip())
                {
                    break;
                }

                if (slot2.GetChip().id != chip.id)
                {
                    break;
                }

                if (!slot2.GetChip().IsMatcheble())
                {
                    break;
                }

                num2 += slot2.GetChip().GetPotencial();
                count4++;
                x--;
            }

            y = this.slot.y + 1;
            while (y < height)
            {
                Slot slot3 = FieldAssistant.main.GetSlot(this.slot.x, y);
                if (!slot3)
                {
                    break;
                }

                if (!slot3.GetChip())
                {
                    break;
                }

                if (slot3.GetChip().id != chip.id)
                {
                    break;
                }

                if (!slot3.GetChip().IsMatcheble())
                {
                    break;
                }

                num += slot3.GetChip().GetPotencial();
                count3++;
                y++;
            }

            y = this.slot.y - 1;
            while (y >= 0)
            {
                Slot slot4 = FieldAssistant.main.GetSlot(this.slot.x, y);
                if (!slot4)
                {
                    break;
                }

                if (!slot4.GetChip())
                {
                    break;
                }

                if (slot4.GetChip().id != chip.id)
                {
                    break;
                }

                if (!slot4.GetChip().IsMatcheble())
                {
                    break;
                }

                num += slot4.GetChip().GetPotencial();
                count++;
                y--;
            }

            // An axis needs two more chips besides this one, i.e. three in a row. Example: one
            // chip on each side horizontally and one above gives h true and v false, so count = 1
            // + 2 = 3 and potential = `num2` + own.
            if (count2 + count4 >= 2 || count3 + count >= 2)
            {
                solution2.h = (count2 + count4 >= 2);
                solution2.v = (count3 + count >= 2);
                solution2.x = this.slot.x;
                solution2.y = this.slot.y;
                solution2.count = 1;
                solution2.count += (!solution2.v) ? 0 : (count3 + count);
                solution2.count += (!solution2.h) ? 0 : (count2 + count4);
                solution2.id = chip.id;
                solution2.posH = count2;
                solution2.negH = count4;
                solution2.posV = count3;
                solution2.negV = count;
                if (solution2.v)
                {
                    solution2.potencial += num;
                }

                if (solution2.h)
                {
                    solution2.potencial += num2;
                }

                solution2.potencial += chip.GetPotencial();
            }

            if (solution.count == 0 && solution2.count == 0)
            {
                return null;
            }

            // On equal potential the line candidate wins.
            if (solution.potencial > solution2.potencial)
            {
                return solution;
            }

            return solution2;
        }

        /// <summary>
        /// Reads the coordinates of the given slot's chip, so both the slot and its chip must be
        /// set.
        /// </summary>
        public bool CheckSquare(SlotForChip slot)
        {
            return this.CheckMasks(slot.chip.X, slot.chip.Y);
        }

        /// <summary>
        /// Tries the masks in `Constants._squareMap` order and stops at the first one that matches
        /// at (x, y).
        /// </summary>
        private bool CheckMasks(int x, int y)
        {
            for (int i = 0; i < Constants._squareMap.Length; i++)
            {
                this.marker = new MaskChipMarker(Constants._squareMap[i]);
                if (this.marker.Match(x, y, FieldAssistant.main))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
