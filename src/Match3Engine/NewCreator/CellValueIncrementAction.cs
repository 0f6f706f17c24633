/*
 * Steps a numeric field of the target cell up or down by one, clamped to intRange. It reads the
 * current value into the wrapper, changes it there and writes it back.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(fileName = "IncrementAction", menuName = CreatorConstants.CREATE_ACTION_MENU + "CellValueIncrementAction")]
    public class CellValueIncrementAction : CellAction
    {
        public bool add;
        
        [Space]
        public Vector2Int intRange;
        
        [FieldWrapper(typeof(Match3Level.CellData))]
        public FieldWrapper field;

        public override void DoAction()
        {
            FieldWrapper field = this.field;
            field.FillValue(_levelData.levelData[_x, _y]);
            if (field.fieldType == FieldWrapper.FieldType.Int)
            {
                if (add)
                {
                    // Raising stops at intRange.y. With range (0,3), 2 becomes 3 and 3 stays 3.
                    field.fieldValue.intValue = Mathf.Min(intRange.y, field.fieldValue.intValue + 1);
                }
                else
                {
                    // Lowering stops at intRange.x. With range (0,3), 2 becomes 1 and 0 stays 0.
                    field.fieldValue.intValue = Mathf.Max(intRange.x, field.fieldValue.intValue - 1);
                }
            }
            
            if (field.fieldType == FieldWrapper.FieldType.Float)
            {
                if (add)
                {
                    // Float fields use the same whole-number bounds. With upper bound 3, 2.5
                    // becomes 3.
                    field.fieldValue.floatValue = Mathf.Min(intRange.y, field.fieldValue.floatValue + 1);
                }
                else
                {
                    field.fieldValue.floatValue = Mathf.Max(intRange.x, field.fieldValue.floatValue - 1);
                }
            }
            // A field of any other type is written back as it was read.
            field.SetValue(_levelData.levelData[_x, _y]);
        }
    }
}
