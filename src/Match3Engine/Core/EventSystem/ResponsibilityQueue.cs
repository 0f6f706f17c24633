/*
 * Builds a chain of ResponsibilityHandler links and keeps a list beside it, so the chain's head is
 * always the list's first entry. Add appends at the tail, InsertToStart makes a new head, and
 * Handle starts the chain from that head.
 */
using System.Collections.Generic;

namespace Match3Engine.Core.EventSystem
{
    public class ResponsibilityQueue
    {
        #region attributes

        protected List<ResponsibilityHandler> _handlers;

        #endregion attributes

        #region constructors

        public ResponsibilityQueue()
        {
            _handlers = new List<ResponsibilityHandler>();
        }

        #endregion constructors

        #region methods

        public void Add(ResponsibilityHandler handler)
        {
            if (_handlers.Count > 0)
            {
                // Links the old tail to the new handler so the chain reaches it.
                _handlers[_handlers.Count - 1].Next = handler;
            }
            _handlers.Add(handler);
        }

        public void InsertToStart(ResponsibilityHandler handler)
        {
            if (_handlers.Count == 0)
            {
                _handlers.Add(handler);
            }
            else
            {
                // The new head points at the previous head, which keeps the rest of the chain
                // intact.
                handler.Next = _handlers[0];
                _handlers.Insert(0, handler);
            }
        }

        /// <summary>
        /// Removing a middle handler links its predecessor to its successor, so handlers after it are
        /// still reached from the head.
        /// </summary>
        public void Remove(ResponsibilityHandler handler)
        {
            for (int i = 0; i < _handlers.Count; ++i)
            {
                if (_handlers[i].Next == handler)
                {
                    _handlers[i].Next = handler.Next;
                }
            }

            // Removing the head needs no relinking, because the next list entry becomes the head
            // for Handle.
            _handlers.Remove(handler);
        }

        public void Handle()
        {
            if (_handlers.Count > 0)
            {
                _handlers[0].Handle();
            }
        }
        
        #endregion methods
    }
}
