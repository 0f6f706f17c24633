/*
 * Keeps one process-wide list of event handlers and dispatches calls to those that implement a
 * requested interface type. The static methods forward to a lazily created single instance, so
 * registration and notification share the same list. Handlers are visited in registration order,
 * which decides who counts as first or last and the order of a sequence or responsibility chain.
 * Callers register with AddHandler and fire with a Notify method or GetSequence. A handler stays
 * in the list until RemoveHandler takes it out.
 */
using Match3Engine.Core.EventSystem;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Match3Engine.Core.EventSystem
{
    /// <summary>
    /// ConcreteMediator: Simple implementation of event manager.
    /// </summary>
    public class EventManager
    {
        #region attributes

        /// <summary>
        /// Created on first use of Instance and never reset.
        /// </summary>
        private static EventManager _instance;
        /// <summary>
        /// Keeps registration order; every dispatch filters this list by type at call time.
        /// </summary>
        private List<IEventHandler> _handleList;

        #endregion attributes

        #region constructors

        private EventManager()
        {
            _handleList = new List<IEventHandler>();
        }

        #endregion constructors

        #region properties

        private static EventManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EventManager();
                }

                return _instance;
            }
        }

        #endregion properties
        
        #region methods

        /// <summary>
        /// Add event handler handler.
        /// </summary>
        /// <param name="handler"></param>
        public static void AddHandler(IEventHandler handler)
        {
            Instance.Add(handler);
        }
        /// <summary>
        /// Add event handlers handler.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="handlers"></param>
        public static void AddHandlers<T>(IEnumerable<T> handlers) where T : IEventHandler
        {
            // Adds handlers one by one, so a duplicate partway through throws after the earlier
            // items are already registered.
            Instance.Add<T>(handlers);
        }
        /// <summary>
        /// Remove event handler handler.
        /// </summary>
        /// <param name="handler"></param>
        public static void RemoveHandler(IEventHandler handler)
        {
            Instance.Remove(handler);
        }
        /// <summary>
        /// Remove event handlers handler.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="handlers"></param>
        public static void RemoveHandlers<T>(IEnumerable<T> handlers) where T : IEventHandler
        {
            Instance.Remove<T>(handlers);
        }
        /// <summary>
        /// Notifies all event handlers with given handle action.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="handleAction"></param>
        public static void Notify<T>(Action<T> handleAction)
            where T : IEventHandler
        {
            // Calls the action once for each handler of type T, in registration order; with no
            // match nothing is called.
            Instance.HandleListeners<T>(handleAction);
        }
        /// <summary>
        /// Notifies only first handler
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="handleAction"></param>
        public static void NotifyFirst<T>(Action<T> handleAction)
            where T : IEventHandler
        {
            Instance.HandleFirstListener<T>(handleAction);
        }
        /// <summary>
        /// Notify only last handler
        /// </summary>
        /// <typeparam name="T">Sets handler type to initialize</typeparam>
        /// <param name="handleAction"></param>
        public static void NotifyLast<T>(Action<T> handleAction)
            where T : IEventHandler
        {
            Instance.HandleLastListener<T>(handleAction);
        }
        /// <summary>
        /// Get events in given sequencing order.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="handleRoutine"></param>
        /// <returns></returns>
        public static IEnumerator GetSequence<T>(Func<T, IEnumerator> handleRoutine)
            where T : IEventHandler
        {
            return Instance.HandleSequence<T>(handleRoutine);
        }
        /// <summary>
        /// Notify listeners by Chain of Responsibilty Ascending
        /// in the order in which they are assigned.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="condition"></param>
        /// <param name="action"></param>
        public static void NotifyResponsibilityQueue<T>(Func<T, bool> condition, Action<T> action, bool desc = false)
            where T : IEventHandler
        {
            // Ascending starts from the earliest registered handler and descending from the
            // latest. In both, the first handler whose condition returns true runs its action and
            // the rest are skipped.
            if(!desc)
                Instance.HandleResponsibilityQueueASC<T>(condition, action);
            else
                Instance.HandleResponsibilityQueueDESC<T>(condition, action);
        }
        #region stuffs

        private void Add(IEventHandler listener)
        {
            // Contains uses the handler's equality, so registering the same handler twice throws
            // instead of producing double notifications.
            if (!_handleList.Contains(listener))
            {
                _handleList.Add(listener);
            }
            else
            {
                throw new Exception(string.Format("Handler {0} already exist!", listener.GetType()));
            }
        }

        private void Add<T>(IEnumerable<T> listeners) where T : IEventHandler
        {
            foreach (var item in listeners)
            {
                Add(item);
            }
        }

        private void Remove(IEventHandler listener)
        {
            // Removing a handler that is not registered does nothing.
            _handleList.Remove(listener);
        }

        private void Remove<T>(IEnumerable<T> listeners) where T : IEventHandler
        {
            foreach (var item in listeners)
            {
                Remove(item);
            }
        }

        #endregion stuffs
        #region Listen Actions

        private void HandleListeners<T>(Action<T> method)
            where T : IEventHandler
        {
            // Reads the live list by index on each step, so a handler appended by one of the
            // called actions is reached in the same pass.
            for (int i = 0; i < _handleList.Count; ++i)
            {
                if (_handleList[i] is T)
                {
                    method((T)_handleList[i]);
                }
            }
        }

        private void HandleFirstListener<T>(Action<T> method)
            where T : IEventHandler
        {
            for (int i = 0; i < _handleList.Count; ++i)
            {
                if (_handleList[i] is T)
                {
                    method((T)_handleList[i]);
                    return;
                }
            }
        }

        /// <summary>
        /// A lazy iterator: nothing runs until it is enumerated, and each matching handler's
        /// routine is yielded as a nested IEnumerator. When a Unity coroutine drives it, each
        /// routine completes before the next handler's routine starts.
        /// </summary>
        private IEnumerator HandleSequence<T>(Func<T, IEnumerator> routine)
            where T : IEventHandler
        {
            for (int i = 0; i < _handleList.Count; ++i)
            {
                var handler = _handleList[i];
                if (handler is T)
                {
                    yield return routine((T)handler);
                }
            }
        }

        private void HandleLastListener<T>(Action<T> method)
            where T : IEventHandler
        {
            // Scans from the end, so the most recently registered handler of type T is the one
            // called.
            for (int i = _handleList.Count - 1; i >= 0; --i)
            {
                if (_handleList[i] is T)
                {
                    method((T)_handleList[i]);
                    return;
                }
            }
        }

        private void HandleResponsibilityQueueASC<T>(Func<T, bool> condition, Action<T> action)
            where T : IEventHandler
        {
            // Example: handlers A, B and C of type T, registered in that order, form the chain A
            // to B to C here and C to B to A in the descending version.
            var queue = new ResponsibilityQueue();
            for (int i = 0; i < _handleList.Count; ++i)
            {
                if (_handleList[i] is T)
                {
                    var handler = ((T)_handleList[i]);
                    // handler is declared inside the loop, so each closure captures its own
                    // handler rather than the last one.
                    var responsibilityHandler = new ResponsibilityHandler(
                        () => { return condition(handler); },
                        () => { action(handler); }
                    );

                    queue.Add(responsibilityHandler);
                }
            }

            // Runs the chain from its head; with no matching handlers the queue is empty and
            // nothing happens.
            queue.Handle();
        }

        private void HandleResponsibilityQueueDESC<T>(Func<T, bool> condition, Action<T> action)
            where T : IEventHandler
        {
            var queue = new ResponsibilityQueue();
            for (int i = 0; i < _handleList.Count; ++i)
            {
                if (_handleList[i] is T)
                {
                    var handler = ((T)_handleList[i]);
                    var responsibilityHandler = new ResponsibilityHandler(
                        () => { return condition(handler); },
                        () => { action(handler); }
                    );

                    // Prepending reverses registration order, so the latest handler heads the
                    // chain.
                    queue.InsertToStart(responsibilityHandler);
                }
            }

            queue.Handle();
        }
     
        #endregion Listen Actions
        #endregion methods
    }
}
