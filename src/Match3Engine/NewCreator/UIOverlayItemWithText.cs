/*
 * Overlay view that writes one cell field into its text. For example, format "x{0}" with value 3
 * gives "x3".
 */
using UnityEngine;
using TMPro;

namespace Match3Engine.NewCreator
{
    public class UIOverlayItemWithText : UIOverlayItem
    {
        public TMP_Text text;
        public string format;
        [FieldWrapper(typeof(Match3Level.CellData), true)]
        public FieldWrapper field;

        public override void Show(OverlayItem item, Match3Level.CellData data)
        {
            base.Show(item, data);
            text.text = string.Format(format, field.TargetValue(data).Value);
        }
    }
}
