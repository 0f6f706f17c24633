/*
 * Feeds pointer events from the first touch only, mapping its Began, Moved and Ended phases to
 * down, move and up, while Stationary and Canceled phases raise nothing.
 */
using UnityEngine;

namespace Core.InputModule.DeviceImplementation
{
    public class TouchInput : DeviceInput
    {
        private Touch _touch;

        public TouchInput(Camera camera)
            : base(camera)
        {
            // Sets Unity's global multi-touch flag, which affects every reader of Input and not
            // only this class.
            Input.multiTouchEnabled = true;
        }

        public override void UpdateInput()
        {
            if (0 < Input.touchCount)
            {
                _touch = Input.GetTouch(0);

                switch (_touch.phase)
                {
                    case UnityEngine.TouchPhase.Began:
                        PointerDown(_touch.position);
                        break;

                    case UnityEngine.TouchPhase.Moved:
                        PointerMove(_touch.position);
                        break;

                    case UnityEngine.TouchPhase.Ended:
                        PointerUp(_touch.position);
                        break;
                }
            }
        }
    }
}
