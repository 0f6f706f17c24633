/*
 * Keeps one lazily created list of event handlers that callers register and remove through static
 * methods. Notify runs a caller-supplied action on each registered handler that implements the
 * requested interface T. Each handler is stored once, in registration order, and handlers are
 * notified in that order.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Core.EventSystem
{
	public class EventManager
	{
		static EventManager m_Instance = null;
		List<IEventHandler> m_HandleList;

		private EventManager()
		{
			m_HandleList = new List<IEventHandler>();
		}

        static EventManager Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new EventManager();
				}
				return m_Instance;
			}
		}

        //***************************STATIC METHODS*************************** //

        public static void AddHandler(IEventHandler handler)
        {
          Instance.Add(handler);
        }

        public static void AddHandlers<T>(IEnumerable<T> handlers) where T : IEventHandler
        {
            Instance.Add(handlers);
        }

        public static void RemoveHandler(IEventHandler handler)     
        {
            Instance.Remove(handler);
        }

        public static void RemoveHandlers<T>(IEnumerable<T> handlers) where T : IEventHandler
        {
            Instance.Remove(handlers);
        }

        public static void Notify<T>(Action<T> handleAction) where T : IEventHandler
        {
            Instance.HandleListeners(handleAction);
        }

        //***************************PRIVATE INSTANCE METHODS*************************** //

        void Add(IEventHandler listener)
        {
            // A duplicate registration is ignored, so one handler is called at most once per
            // Notify.
            if (!m_HandleList.Contains(listener))
            {
                m_HandleList.Add(listener);
            }
        }

        void Add<T>(IEnumerable<T> listeners) where T : IEventHandler
        {
            foreach (var item in listeners)
            {
                Add(item);
            }
        }

        void Remove(IEventHandler listener)
        {
            // Removing a handler that is not registered does nothing.
            m_HandleList.Remove(listener);
        }

        void Remove<T>(IEnumerable<T> listeners) where T : IEventHandler
        {
            foreach (var item in listeners)
            {
                Remove(item);
            }
        }

        void HandleListeners<T>(Action<T> method) where T : IEventHandler
        {
            // Count is read again on each pass, so handlers added during a notification are
            // reached in the same loop. Removing an earlier entry mid-loop shifts later entries
            // down one index.
            for (var i = 0; i < m_HandleList.Count; i++)
            {
                // Handlers that do not implement T are skipped, so one list serves every handler
                // interface.
                if (m_HandleList[i] is T)
                {
                    method((T)m_HandleList[i]);
                }
            }
        }
	}
}
