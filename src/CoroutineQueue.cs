using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs coroutines with at most maxActive of them at a time; the rest wait in order and start as
/// running ones finish. The starter is the StartCoroutine of the object that hosts them.
/// </summary>
public class CoroutineQueue
{
	private readonly int _maxActive;

	private readonly Func<IEnumerator, Coroutine> _starter;

	private readonly Queue<IEnumerator> _waiting = new Queue<IEnumerator>();

	private int _active;

	public CoroutineQueue(uint maxActive, Func<IEnumerator, Coroutine> starter)
	{
		_maxActive = (int)Math.Max(1u, maxActive);
		_starter = starter;
	}

	public void Run(IEnumerator routine)
	{
		if (_active < _maxActive)
		{
			_active++;
			_starter(Wrap(routine));
		}
		else
		{
			_waiting.Enqueue(routine);
		}
	}

	private IEnumerator Wrap(IEnumerator routine)
	{
		yield return _starter(routine);
		_active--;
		if (_waiting.Count > 0)
		{
			Run(_waiting.Dequeue());
		}
	}
}
