/*
 * Writes mainFields onto the target cell and partsFields onto each cell at a mask offset from it.
 * Offsets are rounded to whole cells. All offsets are checked before anything is written, so one
 * bad offset throws and leaves every cell untouched.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(fileName = "ValuesAction", menuName = CreatorConstants.CREATE_ACTION_MENU + "CellByMaskValuesAction")]
    public class CellsByMaskValuesAction : CellAction
    {
        [FieldWrapper(typeof(Match3Level.CellData))]
        public FieldWrapper[] mainFields;

        [FieldWrapper(typeof(Match3Level.CellData))]
        public FieldWrapper[] partsFields;

        public Vector2[] mask;

        public override void DoAction()
        {
            for (int i = 0; i < mask.Length; i++)
            {
                // The check rejects a sum below zero or reaching the width or height.
                if (_x + Mathf.RoundToInt(mask[i].x) < 0 ||
                    _y + Mathf.RoundToInt(mask[i].y) < 0 ||
                    _x + Mathf.RoundToInt(mask[i].x) >= _levelData.levelData.width ||
                    _y + Mathf.RoundToInt(mask[i].y) >= _levelData.levelData.height)
                {
                    // For example, at x 7 in a field of width 8, an offset of (1,0) gives 8 and
                    // throws.
                    throw new System.Exception("Slot is not in field");
                }
            }

            // The main cell is written before the parts, so a (0,0) offset in the mask would apply
            // partsFields over it.
            SetMainValue(_levelData.levelData[_x, _y]);
            for (int i = 0; i < mask.Length; i++)
            {
                // Offsets round to the nearest cell. For example, (0.6,-1.2) addresses (x+1, y-1).
                SetPartsValue(_levelData.levelData[_x + Mathf.RoundToInt(mask[i].x), _y + Mathf.RoundToInt(mask[i].y)]);
            }
        }

        public void SetMainValue(Match3Level.CellData cellData)
        {
            for (int i = 0; i < mainFields.Length; i++)
            {
                mainFields[i].SetValue(cellData);
            }
        }

        public void SetPartsValue(Match3Level.CellData cellData)
        {
            for (int i = 0; i < partsFields.Length; i++)
            {
                partsFields[i].SetValue(cellData);
            }
        }
    }
}
