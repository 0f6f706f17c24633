/*
 * Writes every configured field value onto a cell in array order. SetValue can also be called with
 * any cell data.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(fileName = "ValuesAction", menuName = CreatorConstants.CREATE_ACTION_MENU + "CellValuesAction")]
    public class CellValuesAction : CellAction
    {
        [FieldWrapper(typeof(Match3Level.CellData))]
        public FieldWrapper[] fields;
        
        public override void DoAction()
        {
            SetValue(_levelData.levelData[_x, _y]);
        }

        public void SetValue(Match3Level.CellData cellData)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i].SetValue(cellData);
            }
        }
    }
}
