/*
 * Turns the left mouse button, polled once per call, into pointer down, move and up notifications
 * on the base class, with moves sent only while the button is held and the cursor has actually
 * moved.
 */
using UnityEngine;

namespace Core.InputModule.DeviceImplementation
{
    public class DesktopInput : DeviceInput
    {
        private Vector3 _prevPointPosition;
        
        public DesktopInput(Camera camera)
            : base(camera)
        {
            _prevPointPosition = Vector2.zero;
        }

        public override void UpdateInput()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _prevPointPosition = Input.mousePosition;
                PointerDown(Input.mousePosition);
            }
            
            if (Input.GetMouseButton(0))
            {
                // The cursor position was stored on press, so the press frame itself yields no
                // move.
                if (0.0f < (_prevPointPosition - Input.mousePosition).magnitude)
                {
                    _prevPointPosition = Input.mousePosition;
                    PointerMove(Input.mousePosition);
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                PointerUp(Input.mousePosition);
            }
        }
    }
}
