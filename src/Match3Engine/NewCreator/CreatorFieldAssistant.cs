/*
 * Field assistant for the level creator. After the base builds the field, it snaps every chip to
 * its slot and hides the art of berry chips standing on cells with no set fruit or id.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    public class CreatorFieldAssistant : FieldAssistant
    {
        public override void CreateField(Match3Level.FieldData data)
        {
            base.CreateField(data);
            ForcePotitions();
            HideRandomChips();
        }
        
        /// <summary>
        /// Убирает анимацию смены позиций чипов при перерисовке
        /// </summary>
        public void ForcePotitions()
        {
            // Chips without a parent slot keep their current position and animator state.
            foreach (Chip chip in allChips)
            {
                if (chip.parentSlot == null)
                    continue;
                chip.transform.position = chip.parentSlot.transform.position;
                if (chip.animController != null)
                {
                    chip.animController.enabled = false;
                }
            }
        }

        /// <summary>
        /// Чипы в зависимости от ситуации выключаются, т.к. их появление на уровне зависит от разных обстоятельств
        /// </summary>
        public void HideRandomChips(bool enable = false)
        {
            for (int x = 0; x < @field.width; x++)
            {
                for (int y = 0; y < @field.height; y++)
                {
                    // Cell rows run opposite to chip rows: chip row y reads cell row height-y-1.
                    // For example, with height 9, y 2 reads row 6.
                    Match3Level.CellData cellData = fieldData.GetCell(x, @field.height - y - 1);
                    // Only existing cells whose fruit and id are both -1 are considered.
                    if (cellData.exists && cellData.fruit == -1 && cellData.id == -1)
                    {
                        Chip chip = GetChip(x, y);
                        if (chip && chip.chipType == Chip.ChipType.Berry)
                        {
                            // Only the art root is toggled. Passing true shows it again.
                            chip.artRoot.SetActive(enable);
                        }
                    }
                }
            }
        }
    }
}
