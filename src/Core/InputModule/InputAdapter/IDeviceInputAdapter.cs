using UnityEngine;

namespace Core.InputModule.InputAdapter
{
    /// <summary>
    /// Takes raw pointer positions from a device and passes the gestures they make on to an
    /// IGameInput.
    /// </summary>
    public interface IDeviceInputAdapter
    {
        void OnPointerDown(Vector3 position);
        void OnPointerMove(Vector3 position);
        void OnPointerUp(Vector3 position);
    }
}
