/*
 * Per-device input contract that raises pointer down, up and move events carrying a Vector3
 * position, with UpdateInput and ReleaseInput for the owner to call.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Core.InputModule.DeviceImplementation
{
    public interface IDeviceImplementation
    {
        event UnityAction<Vector3> OnPointerDownEvent;
        event UnityAction<Vector3> OnPointerUpEvent;
        event UnityAction<Vector3> OnPointerMoveEvent;

        void UpdateInput();
        void ReleaseInput();
    }
}
