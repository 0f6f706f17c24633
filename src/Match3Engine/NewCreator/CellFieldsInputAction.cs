/*
 * Copies a chosen set of fields from the template cellData onto the target cell.
 */
using System.Linq;
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(fileName = "InputAction", menuName = CreatorConstants.CREATE_ACTION_MENU + "CellFieldsInputAction")]
    public class CellFieldsInputAction : CellAction
    {
        [FieldWrapper(typeof(Match3Level.CellData), true)]
        public FieldWrapper[] fields;
        
        /// <summary>
        /// Not serialized, so the template starts as a new cell data on each construction and keeps
        /// only values set during the session.
        /// </summary>
        [System.NonSerialized]
        public Match3Level.CellData cellData = new Match3Level.CellData();

        public string[] GetFields()
        {
            return fields.Select(x => x.fieldName).ToArray();
        }
        
        public override void DoAction()
        {
            // For each wrapper, FillValue reads from the template and SetValue then writes onto
            // the target. All listed fields are applied in array order.
            for (int i = 0; i < fields.Length; i++)
            {
                FieldWrapper field = fields[i];
                field.FillValue(cellData);
                field.SetValue(_levelData.levelData[_x, _y]);
            }
        }
    }
}
