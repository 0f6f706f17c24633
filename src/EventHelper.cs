/*
 * Null-checked invoke helpers for Action, UnityEvent and UnityAction with zero to two arguments. A
 * null target does nothing; otherwise the call goes straight through.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public static class EventHelper
{
    /// <summary>
    /// Only null is guarded. An exception from a subscriber still reaches the caller, and later
    /// subscribers of a multicast delegate do not run.
    /// </summary>
    public static void SafeCall(Action action)
    {
        if (action != null)
        {
            action.Invoke();
        }
    }
    
    public static void SafeCall<T>(Action<T> action, T param)
    {
        if (action != null)
        {
            action.Invoke(param);
        }
    }
    
    public static void SafeCall<T1, T2>(Action<T1, T2> action, T1 param1, T2 param2)
    {
        if (action != null)
        {
            action.Invoke(param1, param2);
        }
    }
    
    public static void SafeCall(UnityEvent action)
    {
        if (action != null)
        {
            action.Invoke();
        }
    }
    
    public static void SafeCall<T>(UnityEvent<T> action, T param)
    {
        if (action != null)
        {
            action.Invoke(param);
        }
    }
    
    public static void SafeCall<T1, T2>(UnityEvent<T1, T2> action, T1 param1, T2 param2)
    {
        if (action != null)
        {
            action.Invoke(param1, param2);
        }
    }
    
    public static void SafeCall(UnityAction action)
    {
        if (action != null)
        {
            action.Invoke();
        }
    }
    
    public static void SafeCall<T>(UnityAction<T> action, T param)
    {
        if (action != null)
        {
            action.Invoke(param);
        }
    }
    
    public static void SafeCall<T1, T2>(UnityAction<T1, T2> action, T1 param1, T2 param2)
    {
        if (action != null)
        {
            action.Invoke(param1, param2);
        }
    }
}
