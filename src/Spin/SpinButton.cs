/*
 * Button handler that completes the spin through OnSpinDone, only when the window's item is a
 * SpinEventItem.
 */
using UnityEngine;
using InGameEvents;

namespace Spin
{
    public class SpinButton : MonoBehaviour
    {
        public UIEventWindow eventWindow;

        public void OnSpinButton()
        {
            var item = eventWindow.Item as SpinEventItem;
            if (item != null)
            {
                item.OnSpinDone();
            }
        }
    }
}
