/*
 * Overlay view that turns on each paired object only when the cell's value for that field equals
 * the value configured in the pair.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator
{
    public class UIOverlayValuesItem : UIOverlayItem
    {
        [Serializable]
        public struct Pair
        {
            public GameObject gameObject;
            [FieldWrapper(typeof(Match3Level.CellData), false)]
            public FieldWrapper field;
        }
        public Pair[] pairs;

        public override void Show(OverlayItem item, Match3Level.CellData data)
        {
            base.Show(item, data);

            foreach (var pair in pairs)
            {
                var copy = pair.field;
                // FillValue loads the cell's value into copy, which EqualValue then compares with
                // the configured field.
                copy.FillValue(data);
                var result = FieldWrapper.EqualValue(copy, pair.field);
                pair.gameObject.SetActive(result);
            }
        }
    }
}
