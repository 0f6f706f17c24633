/*
 * Forwards a scrollbar's value to a cross-platform input axis.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class InputAxisScrollbar : MonoBehaviour
    {
        public string axis;

        private void Update()
        {
          
        }

        public void HandleInput(float value)
        {
            // Maps 0..1 to -1..1: 0 gives -1, 0.5 gives 0 and 1 gives 1.
            CrossPlatformInputManager.SetAxis(axis, (value*2) - 1);
        }
    }
}
