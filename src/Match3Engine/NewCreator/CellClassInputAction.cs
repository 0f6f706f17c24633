/*
 * Writes one stored value into a chosen field of the target cell. The field is found by reflection
 * on the cell data type, using the name from the wrapper.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = CreatorConstants.CREATE_ACTION_MENU + "CellClassInputAction")]
    public class CellClassInputAction : CellAction
    {
        [FieldWrapper(typeof(Match3Level.CellData))]
        public FieldWrapper field;

        protected object value;
        
        public object Value
        {
            get
            {
                // On first read, creates a default instance of the named field's type. For an int
                // field this is a boxed 0.
                if (value == null)
                {
                    value = Activator.CreateInstance(typeof(Match3Level.CellData).GetField(field.fieldName).FieldType);
                }

                return value;
            }
            
        }

        public override void DoAction()
        {
            var field = typeof(Match3Level.CellData).GetField(this.field.fieldName);
            // Writes the DeepClone result of Value rather than Value itself.
            field.SetValue(_levelData.levelData[_x, _y], Value.DeepClone());
        }
    }
}
