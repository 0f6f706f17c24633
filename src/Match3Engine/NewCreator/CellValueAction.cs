/*
 * Writes the single configured field value onto the target cell. The wrapper holds both the field
 * to set and the value.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(fileName = "ValueAction", menuName = CreatorConstants.CREATE_ACTION_MENU + "CellValueAction")] 
    public class CellValueAction : CellAction
    { 

        [FieldWrapper(typeof(Match3Level.CellData))]
        public FieldWrapper field;

        public override void DoAction()
        {
            field.SetValue(_levelData.levelData[_x, _y]);
        } 
    } //END of CLASS
} //END of NAMESPACE
