/*
 * Base class for a level goal that counts collected items of one target id toward a required
 * amount and reports changes through OnUpdate and OnComplete. Setting Collected or Need raises
 * OnUpdate, so the constructor's own assignments already fire it, before any subscriber can be
 * attached. CollectAction wraps the subclass's DoCollectAction coroutine, holding the session's
 * processing counter up while it runs and then notifying collect handlers with the new totals.
 * Dispose drops both subscriber lists.
 */
using System;
using System.Collections;
using Match3Engine;
using UnityEngine;
using UnityEngine.Events;

public abstract class CollectingTask : IDisposable
{
	private bool _disposed = false;
	private int _collected = 0;
	private int _need = 0;

	#region Events

	public event UnityAction<CollectingTask> OnUpdate;
	public event UnityAction<CollectingTask> OnComplete;

	#endregion

	#region Main properties

	public int TargetId { get; private set; }
	public int Collected
	{
		get
		{
			return _collected;
		}
		set
		{
			_collected = value;
			UpdateEventInvoke();
		}
	}
	public int Need
	{
		get
		{
			return _need;
		}
		set
		{
			_need = value;
			UpdateEventInvoke();
		}
	}

	#endregion

	#region Abstract interface

	public abstract bool IsNeedToComplete { get; }
	public abstract bool Complete { get; }
	public abstract bool CompleteProcces { get; }
	public abstract bool Main { get; }

	protected abstract IEnumerator DoCollectAction(CollectItemData data);

	#endregion

	public CollectingTask(int target, int need)
		: this(target, 0, need)
	{
	}

	public CollectingTask(int target, int collected, int need)
	{
		TargetId = target;
		Collected = collected;
		Need = need;
	}

	~CollectingTask()
	{
		Dispose(false);
	}

	/// <summary>
	/// Only the task's own target id can be refused: it is replaceable while ChipSet has a chip
	/// with that id, and every other id is always replaceable.
	/// </summary>
	public bool CanReplace(int id)
	{
		if (TargetId == id)
		{
			if (Match3Engine.ChipSet.HasChip(id))
			{
				return true;
			}
			return false;
		}
		return true;
	}

	public IEnumerator CollectAction(CollectItemData data)
	{
		// Incremented before and decremented after the subclass coroutine, so processing stays
		// above zero for the whole collect animation.
		++Match3Engine.SessionAssistant.main.processing;
		yield return DoCollectAction(data);
		Match3Engine.Core.EventSystem.EventManager.Notify<Match3Engine.Core.EventSystem.ICollectHandler>(
			x =>
			{
				x.Collect(TargetId, Collected, Need, Complete);
			});
		--Match3Engine.SessionAssistant.main.processing;
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected void UpdateEventInvoke()
	{
		if (OnUpdate != null)
		{
			OnUpdate(this);
		}
	}

	protected void CompleteEventInvoke()
	{
		if (OnComplete != null)
		{
			OnComplete(this);
		}
	}

	/// <summary>
	/// Guarded by _disposed, so a second call does nothing; the finalizer path passes false and
	/// leaves the event fields alone.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!_disposed)
		{
			if (disposing)
			{
				OnUpdate = null;
				OnComplete = null;
			}
			_disposed = true;
		}
	}
}
