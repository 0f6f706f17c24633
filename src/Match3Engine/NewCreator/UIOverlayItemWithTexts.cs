/*
 * Overlay view that formats several cell fields into one text, with field i filling {i}. For
 * example, "{0}/{1}" with values 2 and 5 gives "2/5".
 */
using TMPro;
using UnityEngine;

namespace Match3Engine.NewCreator
{
    public class UIOverlayItemWithTexts : UIOverlayItem
    {
        public TMP_Text text;
        public string format;
        [FieldWrapper(typeof(Match3Level.CellData), true)]
        public FieldWrapper[] fields;

        private object[] values;
        private int length;

        void Awake()
        {
            length = fields.Length;
            values = new object[length];
        }

        public override void Show(OverlayItem item, Match3Level.CellData data)
        {
            // Activating first makes Unity run Awake on a view that was never active, so values
            // exists before the loop.
            base.Show(item, data);
            for (int i = 0; i < length; i++)
            {
                values[i] = fields[i].TargetValue(data).Value;
            }
            text.text = string.Format(format, values);
        }
    }
}
