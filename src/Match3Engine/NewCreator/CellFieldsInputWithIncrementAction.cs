/*
 * Copies the template fields onto the target cell, then raises each listed template field by one,
 * so the next cell placed gets the next value. Finally it repaints the inspect popup.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = CreatorConstants.CREATE_ACTION_MENU + "CellFieldsInputWithIncrementAction")]
    public class CellFieldsInputWithIncrementAction : CellFieldsInputAction
    {
        [FieldWrapper(typeof(Match3Level.CellData), true)]
        public FieldWrapper[] increment;

        public override void DoAction()
        {
            base.DoAction();
            for (int i = 0; i < increment.Length; i++)
            {
                FieldWrapper field = increment[i];
                field.FillValue(cellData);
                // Both the int and the float slot are raised. For example, 4 becomes 5, and the
                // result is written back into the template, not into the target cell.
                field.fieldValue.intValue++;
                field.fieldValue.floatValue ++;
                field.SetValue(cellData);
            }  
            InspectPopup popup = InspectPopup.GetInstance();
            popup.Repaint();
        }
    }
}
