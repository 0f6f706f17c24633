/*
 * Keeps an ordered list of handler components and broadcasts a call to each handler of a given
 * type, in list order. InsertHandler places a handler first, so it is called before the rest.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public abstract class UIEventHandler : MonoBehaviour
{
}

public class UIEventSystem : MonoBehaviour
{
    [SerializeField]
    private List<UIEventHandler> handlers = new List<UIEventHandler>();

    public void AddHandler(UIEventHandler handler)
    {
        handlers.Add(handler);
    }

    public void InsertHandler(UIEventHandler handler)
    {
        handlers.Insert(0, handler);
    }

    public void RemoveHandler(UIEventHandler handler)
    {
        // List.Remove drops only the first occurrence. AddHandler does not block duplicates, so a
        // handler added twice is called twice.
        handlers.Remove(handler);
    }

    public void Call<T>(UnityAction<T> call) where T : UIEventHandler
    {
        System.Type type = typeof(T);
        for (int i = 0; i < handlers.Count; i++)
        {
            if (handlers[i] is T)
            {
                EventHelper.SafeCall(call, handlers[i] as T);
            }
        }
    }
}
