/*
 * Defines the handler-level events an input adapter exposes: press, drag, swap in a Side
 * direction, release and click, each carrying the object under the pointer. Subclasses receive
 * world pointer positions through the three abstract On methods and decide which Raise method to
 * call. The Raise helpers do nothing when an event has no subscribers.
 */
using Match3Engine;
using UnityEngine;

namespace Core.InputModule.InputAdapter
{
    public abstract class Adapter<T> : IAdapter<T>
    {
        public event UnityEngine.Events.UnityAction<T> OnHandlerDownEvent;
        public event UnityEngine.Events.UnityAction<T, Vector3> OnHandlerMoveEvent;
        public event UnityEngine.Events.UnityAction<T, Side> OnHandlerSwapEvent;
        public event UnityEngine.Events.UnityAction<T> OnHandlerUpEvent;
        public event UnityEngine.Events.UnityAction<T> OnHandlerClickEvent;

        /// <summary>
        /// These three share the Vector3 signature of the device pointer events, so they can be
        /// subscribed to them directly.
        /// </summary>
        public abstract void OnPointerDown(Vector3 position);
        public abstract void OnPointerMove(Vector3 position);
        public abstract void OnPointerUp(Vector3 position);

        protected void RaisePointerDownEvent(T receiver)
        {
            if (null != OnHandlerDownEvent)
            {
                OnHandlerDownEvent(receiver);
            }
        }

        protected void RaisePointerMoveEvent(T receiver, Vector3 position)
        {
            if (null != OnHandlerMoveEvent)
            {
                OnHandlerMoveEvent(receiver, position);
            }
        }

        protected void RaisePointerSwapEvent(T receiver, Side side)
        {
            if (null != OnHandlerSwapEvent)
            {
                OnHandlerSwapEvent(receiver, side);
            }
        }

        protected void RaisePointerUpEvent(T receiver)
        {
            if (null != OnHandlerUpEvent)
            {
                OnHandlerUpEvent(receiver);
            }
        }

        protected void RaisePointerClickEvent(T receiver)
        {
            if (null != OnHandlerClickEvent)
            {
                OnHandlerClickEvent(receiver);
            }
        }
    }
}
