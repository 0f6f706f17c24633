/*
 * Keeps one shared, lazily created list of IEventHandler objects and calls handlers by type.
 * Callers register with AddHandler or AddHandlers, broadcast with Notify<T>, and unregister with
 * RemoveHandler or RemoveHandlers. Notify<T> runs the given action on each registered handler that
 * is a T, in registration order. Every static method goes through Instance, so no setup call is
 * needed first.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Core
{
    public class EventManager
    {
        private static EventManager m_Instance;

        private List<IEventHandler> m_HandleList;

        private EventManager() {
            m_HandleList = new List<IEventHandler>();
        }

        private static EventManager Instance {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new EventManager();
                }
                return m_Instance;
            }
        }

        public static void AddHandler(IEventHandler handler) {
            Instance.Add(handler);
        }

        public static void AddHandlers<T>(IEnumerable<T> handlers) where T : IEventHandler {
            Instance.Add(handlers);
        }

        public static void RemoveHandler(IEventHandler handler) {
            Instance.Remove(handler);
        }

        public static void RemoveHandlers<T>(IEnumerable<T> handlers) where T : IEventHandler {
            Instance.Remove(handlers);
        }

        public static void Notify<T>(Action<T> handleAction) where T : IEventHandler {
            Instance.HandleListeners(handleAction);
        }

        private void Add(IEventHandler listener) {
            // Registering the same handler twice throws instead of being ignored; Contains
            // compares with Equals.
            if (!m_HandleList.Contains(listener))
            {
                m_HandleList.Add(listener);
            }
            else
            {
                throw new Exception(String.Format("Handler {0} already exist!", listener.GetType()));
            }
        }



        /// <summary>
        /// If an item is already registered, the throw stops the loop; items before it stay added.
        /// </summary>
        private void Add<T>(IEnumerable<T> listeners) where T : IEventHandler {
            foreach (T obj in listeners)
            {
                Add(obj);
            }
        }

        private void Remove(IEventHandler listener)
        {
            // List.Remove drops only the first match and does nothing if the handler is absent.
            m_HandleList.Remove(listener);
        }

        private void Remove<T>(IEnumerable<T> listeners) where T : IEventHandler
        {
            foreach (T obj in listeners)
            {
                Remove(obj);
            }
        }

        private void HandleListeners<T>(Action<T> method) where T : IEventHandler {
            // Count is read again on each pass, so a handler that a callback adds during Notify is
            // also reached in the same pass.
            for (int i = 0; i < m_HandleList.Count; i++)
            {
                if (m_HandleList[i] is T)
                { 
                    method((T)m_HandleList[i]);
                }
            }
        }

    }
}
