/*
 * Turns raw pointer positions into match-3 input. Each event hit-tests the 2D physics scene for an
 * IInputHandler and forwards down, move, swap, up and click calls to the wrapped IGameInput. State
 * for a single press lives in _pressedHandlerData: it is created on a down that hits a handler and
 * cleared on every up, so swaps and clicks are judged against where the press began.
 */
using Core.InputModule.Handlers;
using UnityEngine;

namespace Core.InputModule.InputAdapter
{
    public class DeviceInputAdapter : IDeviceInputAdapter
    {
        /// <summary>
        /// Per-press record holding the pressed handler, where the press began and whether a swap
        /// has already fired.
        /// </summary>
        private class InputHandlerData
        {
            public bool swapped = false;
            public IInputHandler handler;
            public Vector3 downPressPosition;
        }
        
        private IGameInput _adapteeContext;
        InputHandlerData _pressedHandlerData;

        public DeviceInputAdapter(IGameInput adapteeContext)
        {
            _pressedHandlerData = null;
            _adapteeContext = adapteeContext;
        }

        public void OnPointerDown(Vector3 position)
        {
            IInputHandler handler = GetHandler(position);
            if (handler != null)
            {
                _pressedHandlerData = new InputHandlerData();
                _pressedHandlerData.downPressPosition = position;
                _pressedHandlerData.handler = handler;
                _adapteeContext.OnPointerDown(handler);
            }
        }

        public void OnPointerMove(Vector3 position)
        {
            if (_pressedHandlerData != null)
            {
                // Raw offset from the press point, not normalized. Its length is compared with 0.5
                // in the same units as position.
                Vector3 moveNormalizedVector = position - _pressedHandlerData.downPressPosition;
                _adapteeContext.OnPointerMove(_pressedHandlerData.handler, position);
                if (_pressedHandlerData.swapped == false && 0.5f < moveNormalizedVector.magnitude)
                {
                    // The larger axis picks the direction, and equal components count as
                    // horizontal. For example, an offset of (0.2, -0.7) gives Bottom.
                    if (Mathf.Abs(moveNormalizedVector.x) < Mathf.Abs(moveNormalizedVector.y))
                    {
                        if (0.0f < moveNormalizedVector.y)
                        {
                            _adapteeContext.OnPointerSwap(_pressedHandlerData.handler, Match3Engine.Side.Top);
                        }
                        else
                        {
                            _adapteeContext.OnPointerSwap(_pressedHandlerData.handler, Match3Engine.Side.Bottom);
                        }
                    }
                    else
                    {
                        if (0.0f < moveNormalizedVector.x)
                        {
                            _adapteeContext.OnPointerSwap(_pressedHandlerData.handler, Match3Engine.Side.Right);
                        }
                        else
                        {
                            _adapteeContext.OnPointerSwap(_pressedHandlerData.handler, Match3Engine.Side.Left);
                        }
                    }
                    // This becomes true after the first swap, so one press fires at most one swap.
                    // Nothing flips it back before the next press replaces the record.
                    _pressedHandlerData.swapped = !_pressedHandlerData.swapped;
                }
            }
        }

        public void OnPointerUp(Vector3 position)
        {
            IInputHandler handler = GetHandler(position);
            if (handler != null)
            {
                _adapteeContext.OnPointerUp(handler);
                // A click needs the release to land on the pressed handler with no swap in
                // between. Releasing over another handler still sends OnPointerUp to that handler.
                if (_pressedHandlerData != null && _pressedHandlerData.swapped == false && handler == _pressedHandlerData.handler)
                {
                    _adapteeContext.OnPointerClick(handler);
                }
            }
            _pressedHandlerData = null;
        }

        private IInputHandler GetHandler(Vector3 position)
        {
            // A zero-direction ray acts as a point test and returns the collider under the
            // position.
            RaycastHit2D hit = Physics2D.Raycast(position, Vector2.zero);
            if (hit.transform)
            {
                return hit.transform.GetComponent<IInputHandler>();
            }
            return null;
        }
    }
}
