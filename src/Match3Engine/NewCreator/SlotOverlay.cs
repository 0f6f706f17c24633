/*
 * Per-cell overlay that shows or hides one view for each rule in overlayItems, matched by index. A
 * view is created only when its rule first matches. Views are placed among their siblings in rule
 * order, even when they are created out of order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator
{
    public class SlotOverlay : MonoBehaviour
    {
        public RectTransform overlayRoot;
        public OverlayItemsArray overlayItems;
        /// <summary>
        /// Parallel to overlayItems.array; a slot stays null until its view is first needed.
        /// </summary>
        protected UIOverlayItem[] uiOverlayItems;
        protected List<int> indexes = new List<int>();

        public void Awake()
        {
            uiOverlayItems = new UIOverlayItem[overlayItems.array.Length];
        }

        public void UpdateOverlay(Match3Level.CellData data)
        {
            for (int i = 0; i < overlayItems.array.Length; i++)
            {
                OverlayItem overlayItem = overlayItems.array[i];
                bool result = overlayItem.Need(data);
                if (result)
                {
                    ShowOverlayItem(overlayItem, data, i);
                }
                else
                {
                    // Hiding only deactivates the view, so the same instance is reused on the next
                    // match.
                    HideOverlayItem(i);
                }
            }
        }

        public void HideAll()
        {
            for (int i = 0; i < uiOverlayItems.Length; i++)
            {
                HideOverlayItem(i);
            }
        }

        protected void ShowOverlayItem(OverlayItem item, Match3Level.CellData data, int index)
        {
            var instance = uiOverlayItems[index];

            if (instance == null)
            {
                instance = Instantiate(item.view, overlayRoot, index);
            }

            instance.Show(item, data);
        }

        protected void HideOverlayItem(int index)
        {
            var instance = uiOverlayItems[index];

            if (instance != null)
            {
                instance.Hide();
            }
        }

        protected virtual UIOverlayItem Instantiate(UIOverlayItem origin, Transform parent, int index)
        {
            UIOverlayItem obj = Instantiate(origin, overlayRoot);
            obj.transform.SetSiblingIndex(GetLocalIndex(index));
            uiOverlayItems[index] = obj;
            return obj;
        }

        protected int GetLocalIndex(int index)
        {
            // indexes is the sorted list of rule indexes that already have views; the new index is
            // inserted in order and its position is returned. With [0, 3], index 2 goes before 3,
            // giving [0, 2, 3] and sibling index 1; index 5 is appended and gets 3.
            var count = indexes.Count();
            for (int i = 0; i < count; i++)
            {
                if (indexes[i] > index)
                {
                    indexes.Insert(i, index);
                    return i;
                }
            }
            indexes.Add(index);
            return count;
        }
    }
}
