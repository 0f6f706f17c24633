/*
 * Base for polled input devices: a subclass reads raw screen positions in UpdateInput and calls
 * the protected Pointer methods, which convert each position through the camera to world space and
 * pass it to subscribers of the matching event. The camera and all three subscriber lists are
 * cleared together by ReleaseInput.
 */
using UnityEngine;

namespace Core.InputModule.DeviceImplementation
{
    public abstract class DeviceInput : IDeviceImplementation
    {
        public event UnityEngine.Events.UnityAction<Vector3> OnPointerDownEvent;
        public event UnityEngine.Events.UnityAction<Vector3> OnPointerUpEvent;
        public event UnityEngine.Events.UnityAction<Vector3> OnPointerMoveEvent;

        private Camera _controlCamera;

        public abstract void UpdateInput();

        public DeviceInput(Camera camera)
        {
            _controlCamera = camera;
        }

        public void ReleaseInput()
        {
            _controlCamera = null;
            OnPointerDownEvent = null;
            OnPointerUpEvent = null;
            OnPointerMoveEvent = null;
        }
        
        protected void PointerDown(Vector3 worldPosition)
        {
            // World conversion runs only when someone listens, so without subscribers the camera
            // is not touched.
            if (null != OnPointerDownEvent)
            {
                OnPointerDownEvent(GetWorldPointerPosition(worldPosition));
            }
        }
        
        protected void PointerUp(Vector3 screenPosition)
        {
            if (null != OnPointerUpEvent)
            {
                OnPointerUpEvent(GetWorldPointerPosition(screenPosition));
            }
        }
        
        protected void PointerMove(Vector3 screenPosition)
        {
            if (null != OnPointerMoveEvent)
            {
                OnPointerMoveEvent(GetWorldPointerPosition(screenPosition));
            }
        }
        
        private Vector3 GetWorldPointerPosition(Vector3 screenPosition)
        {
            // The ray origin is the screen point projected onto the camera's near plane.
            return _controlCamera.ScreenPointToRay(screenPosition).origin;
        }
    }
}
