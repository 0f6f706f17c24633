using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs delayed calls and coroutines for code that has no MonoBehaviour of its own (or whose
/// object may be switched off). The runner object is created on first use and survives scene
/// loads. A call delayed by seconds can repeat every delay seconds until StopRepeatedInvoke is
/// given the id it returned.
/// </summary>
public class InvokeHelper : MonoSingleton<InvokeHelper>
{
	private static int _lastInvokeId;

	private readonly Dictionary<int, Coroutine> _invokes = new Dictionary<int, Coroutine>();

	private static InvokeHelper Runner
	{
		get
		{
			return HasInstance ? Instance : CreateInstance(true);
		}
	}

	/// <summary>
	/// Calls action after delay seconds (scaled time), and again every delay seconds with repeat.
	/// Returns the id of this call.
	/// </summary>
	public static int Invoke(Action action, float delay, bool repeat = false)
	{
		InvokeHelper runner = Runner;
		int id = ++_lastInvokeId;
		runner._invokes[id] = runner.StartCoroutine(runner.DelayRoutine(id, action, delay, repeat));
		return id;
	}

	/// <summary>
	/// Calls action once the yield instruction (WaitUntil, WaitForEndOfFrame, an AsyncOperation, a
	/// coroutine...) has finished.
	/// </summary>
	public static void Invoke(Action action, object yieldInstruction)
	{
		Runner.StartCoroutine(WaitRoutine(action, yieldInstruction));
	}

	public static void Invoke<T>(Action<T> action, T arg, object yieldInstruction)
	{
		Runner.StartCoroutine(WaitRoutine(() => action(arg), yieldInstruction));
	}

	public static int Invoke<T>(Action<T> action, T arg, float delay, bool repeat = false)
	{
		return Invoke(() => action(arg), delay, repeat);
	}

	public static int Invoke<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2, float delay)
	{
		return Invoke(() => action(arg1, arg2), delay, false);
	}

	/// <summary>
	/// Runs the coroutine on the runner.
	/// </summary>
	public static Coroutine Invoke(IEnumerator routine)
	{
		return Runner.StartCoroutine(routine);
	}

	public static void StopRepeatedInvoke(int invokeId)
	{
		if (!HasInstance)
		{
			return;
		}
		InvokeHelper runner = Instance;
		Coroutine coroutine;
		if (runner._invokes.TryGetValue(invokeId, out coroutine))
		{
			runner._invokes.Remove(invokeId);
			if (coroutine != null)
			{
				runner.StopCoroutine(coroutine);
			}
		}
	}

	private IEnumerator DelayRoutine(int id, Action action, float delay, bool repeat)
	{
		do
		{
			yield return new WaitForSeconds(delay);
			if (repeat && !_invokes.ContainsKey(id))
			{
				yield break;
			}
			if (action != null)
			{
				action();
			}
		}
		while (repeat && _invokes.ContainsKey(id));
		_invokes.Remove(id);
	}

	private static IEnumerator WaitRoutine(Action action, object yieldInstruction)
	{
		yield return yieldInstruction;
		if (action != null)
		{
			action();
		}
	}
}
