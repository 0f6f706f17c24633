using Core.InputModule.Handlers;
using Match3Engine;
using UnityEngine;

namespace Core.InputModule.InputAdapter
{
    /// <summary>
    /// Receiver of the gestures an IDeviceInputAdapter finds on the input handlers of the board.
    /// </summary>
    public interface IGameInput
    {
        void OnPointerDown(IInputHandler handler);
        void OnPointerMove(IInputHandler handler, Vector3 position);
        void OnPointerSwap(IInputHandler handler, Side swapSide);
        void OnPointerUp(IInputHandler handler);
        void OnPointerClick(IInputHandler handler);
    }
}
