using Match3Engine;
using UnityEngine;

namespace Core.InputModule.InputAdapter
{
    /// <summary>
    /// Turns raw pointer positions from a device into gestures on the handler of type T under the
    /// pointer: down, move, swap (a drag along one side), up and click.
    /// </summary>
    public interface IAdapter<T>
    {
        event UnityEngine.Events.UnityAction<T> OnHandlerDownEvent;
        event UnityEngine.Events.UnityAction<T, Vector3> OnHandlerMoveEvent;
        event UnityEngine.Events.UnityAction<T, Side> OnHandlerSwapEvent;
        event UnityEngine.Events.UnityAction<T> OnHandlerUpEvent;
        event UnityEngine.Events.UnityAction<T> OnHandlerClickEvent;

        void OnPointerDown(Vector3 position);
        void OnPointerMove(Vector3 position);
        void OnPointerUp(Vector3 position);
    }
}
