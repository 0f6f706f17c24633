using System;

/// <summary>
/// action.SafeCall(...) for delegates that may be null; the work is EventHelper.SafeCall's.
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
}
