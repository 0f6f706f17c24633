/*
 * Resolves each pointer position to a component of type T through a 2D physics point test and
 * tracks one pressed handler at a time. Down records the handler and start position, moves forward
 * drag events and fire at most one swap per press once the pointer travels far enough, and up
 * reports release plus a click only for an unswapped press released over the same handler. Press
 * state is cleared on every up.
 */
using Match3Engine;
using UnityEngine;

namespace Core.InputModule.InputAdapter
{
    public class DeviceInputAdapter<T> : Adapter<T>
        where T : class
    {
        private class InputHandlerData
        {
            public bool swapped;
            public T handler;
            public Vector3 downPressPosition;
        }

        /// <summary>
        /// Null whenever no press on a handler is in progress.
        /// </summary>
        private InputHandlerData _pressedHandlerData;

        public DeviceInputAdapter()
        {
            _pressedHandlerData = null;
        }

        public override void OnPointerDown(Vector3 position)
        {
            T handler = GetHandler(position);

            if (null != handler)
            {
                _pressedHandlerData = new InputHandlerData
                {
                    swapped = false,
                    handler = handler,
                    downPressPosition = position
                };
                RaisePointerDownEvent(handler);
            }
        }

        public override void OnPointerMove(Vector3 position)
        {
            if (null != _pressedHandlerData)
            {
                Vector3 offset = position - _pressedHandlerData.downPressPosition;
                RaisePointerMoveEvent(_pressedHandlerData.handler, position);

                if (false == _pressedHandlerData.swapped)
                {
                    // The threshold is in world units, and the dominant axis picks the side, with
                    // ties going horizontal. Example: offset (0.3, -0.6) has magnitude about 0.67,
                    // |x| < |y| and y < 0, so Bottom is raised.
                    if (0.5f < offset.magnitude)
                    {
                        if (Mathf.Abs(offset.x) < Mathf.Abs(offset.y))
                        {
                            if (0.0f < offset.y)
                            {
                                RaisePointerSwapEvent(_pressedHandlerData.handler, Side.Top);
                            }
                            else
                            {
                                RaisePointerSwapEvent(_pressedHandlerData.handler, Side.Bottom);
                            }
                        }
                        else
                        {
                            if (0.0f < offset.x)
                            {
                                RaisePointerSwapEvent(_pressedHandlerData.handler, Side.Right);
                            }
                            else
                            {
                                RaisePointerSwapEvent(_pressedHandlerData.handler, Side.Left);
                            }
                        }

                        // Flips false to true here, blocking further swaps and the click for the
                        // rest of this press.
                        _pressedHandlerData.swapped = !_pressedHandlerData.swapped;
                    }
                }
            }
        }

        public override void OnPointerUp(Vector3 position)
        {
            T handler = GetHandler(position);

            if (null != handler)
            {
                // Release is reported for whatever handler is under the pointer now, even if it
                // differs from the pressed one.
                RaisePointerUpEvent(handler);

                if (null != _pressedHandlerData)
                {
                    if (false == _pressedHandlerData.swapped && handler.Equals(_pressedHandlerData.handler))
                    {
                        RaisePointerClickEvent(handler);
                    }
                }
            }

            _pressedHandlerData = null;
        }

        private T GetHandler(Vector3 position)
        {
            // A zero direction makes this a point query that returns the collider overlapping the
            // position, if any.
            RaycastHit2D hit = Physics2D.Raycast(position, Vector2.zero);

            if (hit.transform)
            {
                return hit.transform.GetComponent<T>();
            }

            return null;
        }
    }
}
