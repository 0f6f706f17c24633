/*
 * Shows match-3 goal progress on the task panel. Incoming collected counts are queued and applied
 * one at a time by a coroutine that runs while the component is enabled. Each count updates the
 * text and the animated progress bar, then raises an event. At the goal total the coroutine waits
 * until IsAnimationInProgress is cleared. At the almost-collected value it raises
 * OnAlmostCollectedBooster, and any other positive count raises OnCollectedTile. ThrowBomb raises
 * OnCollectedBooster and sets the busy flag, clearing it after a delay only when that option is
 * on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TaskPanelHelperView : MonoBehaviour
{
	[SerializeField]
	private UIProgressBar _progressBar;

	[SerializeField]
	private TMP_Text _goalCounter;

	[SerializeField]
	private Image _goal;

	[SerializeField]
	private Transform _chipBornPosition;

	[SerializeField]
	private int _almostCollectedBoosterValue;

	[SerializeField]
	private float _boosterFlightDelay;

	[SerializeField]
	private bool _useBoosterFlightDelay;

	/// <summary>
	/// Counts wait here so that rapid changes are shown in order instead of overwriting each other.
	/// </summary>
	private Queue<int> _goalCounterQueue = new Queue<int>();

	private int _currentProgress;

	private int _goalCount;

	private bool _isAnimationInProgress;

	private Coroutine _processQueueCoroutine;

	public UnityEvent OnCollectedTile;

	public UnityEvent OnAlmostCollectedBooster;

	public UnityEvent OnCollectedBooster;

	public Image Goal => _goal;

	public bool IsAnimationInProgress
	{
		get
		{
			return _isAnimationInProgress;
		}
		set
		{
			_isAnimationInProgress = value;
		}
	}

	public event Action OnAnimationPlayed;

	public void OnEnable()
	{
		// The coroutine starts again on each enable; counts queued while disabled stay in the
		// queue and are shown afterwards.
		_processQueueCoroutine = StartCoroutine(ProcessQueueCoroutine());
	}

	public void OnDisable()
	{
		if (_processQueueCoroutine != null)
		{
			StopCoroutine(_processQueueCoroutine);
			_processQueueCoroutine = null;
		}
	}

	public Transform GetBornChipPosition()
	{
		return _chipBornPosition;
	}

	public void SetGoalsCollectCount(int goalsCollectCount)
	{
		_goalCounterQueue.Enqueue(goalsCollectCount);
	}

	public void SetGoalCount(int count)
	{
		_goalCount = count;
	}

	private IEnumerator ProcessQueueCoroutine()
	{
		while (true)
		{
			while (_goalCounterQueue.Count == 0)
			{
				// Yielding 0 waits one frame before checking the queue again.
				yield return 0;
			}
			int count = _goalCounterQueue.Dequeue();
			_goalCounter.text = $"{count}/{_goalCount}";
			// The previous progress is passed so that the bar animates from it; e.g. going from 3
			// to 5 of 10.
			_progressBar.SetData(_goalCount, count, _currentProgress, needAnimation: true);
			_currentProgress = count;
			if (_currentProgress == _goalCount)
			{
				_isAnimationInProgress = true;
				// The queue stays paused until the flag is cleared outside the loop, by ThrowBomb
				// with the flight delay or through the IsAnimationInProgress setter.
				yield return new WaitWhile(() => IsAnimationInProgress);
				continue;
			}
			// Checked after the total, so when _almostCollectedBoosterValue equals _goalCount the
			// total branch wins.
			if (_currentProgress == _almostCollectedBoosterValue)
			{
				OnAlmostCollectedBooster.Invoke();
				continue;
			}
			// A count of zero updates the display without raising an event.
			if (_currentProgress > 0)
			{
				OnCollectedTile.Invoke();
			}
		}
	}

	public void OnThrowBomb()
	{
		InvokeHelper.Invoke(ThrowBomb());
	}

	public IEnumerator ThrowBomb()
	{
		OnCollectedBooster.Invoke();
		_isAnimationInProgress = true;
		if (_useBoosterFlightDelay)
		{
			yield return new WaitForSeconds(_boosterFlightDelay);
			// With the delay option off, the flag stays true until it is cleared through the
			// setter.
			_isAnimationInProgress = false;
		}
	}
}
