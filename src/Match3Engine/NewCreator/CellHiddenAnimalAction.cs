/*
 * Applies each configured wrapper to the target cell's hA item.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = CreatorConstants.CREATE_ACTION_MENU + "CellHiddenAnimalAction")]
    public class CellHiddenAnimalAction :CellAction
    {
        [FieldWrapper(typeof(Match3Level.HiddenAnimalItem))]
        public FieldWrapper[] fields;

        public override void DoAction()
        {
            foreach (FieldWrapper field in fields)
            {
                // SetValue returns the item, and it is assigned back each time. This keeps the
                // change even if the item is a value type handed over as a copy.
                _levelData.levelData[_x, _y].hA =
                    field.SetValue<Match3Level.HiddenAnimalItem>(_levelData.levelData[_x, _y].hA);
            }
        }
    }
}
