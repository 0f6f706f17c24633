using System;
using UnityEngine.Events;

/// <summary>
/// action.SafeCall(...) for delegates and UnityEvents that may be null; the work is EventHelper.SafeCall's.
/// </summary>
public static class SafeCallExtensions
{
	public static void SafeCall(this Action action)
	{
		EventHelper.SafeCall(action);
	}

	public static void SafeCall<T>(this Action<T> action, T param)
	{
		EventHelper.SafeCall(action, param);
	}

	public static void SafeCall<T1, T2>(this Action<T1, T2> action, T1 param1, T2 param2)
	{
		EventHelper.SafeCall(action, param1, param2);
	}

	public static void SafeCall(this UnityEvent action)
	{
		EventHelper.SafeCall(action);
	}

	public static void SafeCall<T>(this UnityEvent<T> action, T param)
	{
		EventHelper.SafeCall(action, param);
	}
}
