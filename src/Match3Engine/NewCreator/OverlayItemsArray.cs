/*
 * Ordered list of overlay rules; SlotOverlay uses each index as the view slot and the stacking
 * order.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = "Match3Creator/Overlay/OverlaysArray")]
    public class OverlayItemsArray : ScriptableObject
    {
        public OverlayItem[] array;
    }
}
