/*
 * Base match-3 task logic that passes level lifecycle calls on to C# events, each raised through
 * EventHelper.SafeCall. Each routine method runs its plain counterpart and ends at once, so a
 * subclass can override either the coroutine or the direct call. Instances are ordered by Prior
 * through CompareTo, and exit requests succeed by default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Match3Level;
using UnityEngine;
using Match3Engine;
using InGameEvents;

public abstract class Match3TaskLogicEventPart : EventPart, IMatch3TaskLogic
{
	#region Serialized

	/// <summary>
	/// Serialized sort key compared by CompareTo.
	/// </summary>
	[SerializeField] protected int m_Prior;

	#endregion

	#region Properties

	public int Prior
	{
		get { return m_Prior; }

		set { m_Prior = value; }
	}


	#endregion

	#region Events

	public event Action OnCompleteLevel;
	public event Action OnStartLevel;
	public event Action<List<LevelReward>> OnSendRewardsBeforeConvert;
	public event Action<List<LevelReward>> OnSendRewardsAfterConvert;
	public event Action OnTimeRoutine;
	public event Action OnNoMovesRoutine;
	public event Action OnLizzardsRunAway;
	public event Action OnQuitLevel;
	public event Action OnSetExtraBoosters;
	public event Action OnFirstMove;
	public event Action<Vector3, int> OnExplosiveChainEnd;
	public event Action<int, int> OnAddCollectItem;

	#endregion


	#region Implementation of IMatch3TaskLogic

	/// <summary>
	/// Finishes in one step: CompleteLevel runs during the first MoveNext, and the coroutine yields
	/// nothing to wait on.
	/// </summary>
	public virtual IEnumerator FinishLevelRoutine()
	{
		CompleteLevel();
		yield break;
	}

	public virtual IEnumerator NoTimeRoutine()
	{
		TimeOver();
		yield break;
	}

	public virtual IEnumerator NoMovesRoutine()
	{
		NoMoves();
		yield break;
	}

	public virtual IEnumerator LizzardRunAwayRoutine()
	{
		LizzardRunAway();
		yield break;
	}

	public virtual void StartLevel()
	{
		EventHelper.SafeCall(OnStartLevel);
	}

	public virtual void QuitLevel()
	{
		EventHelper.SafeCall(OnQuitLevel);
	}

	public virtual void CompleteLevel()
	{
		EventHelper.SafeCall(OnCompleteLevel);
	}

	public virtual void TimeOver()
	{
		EventHelper.SafeCall(OnTimeRoutine);
	}

	public virtual void NoMoves()
	{
		EventHelper.SafeCall(OnNoMovesRoutine);
	}

	public virtual void LizzardRunAway()
	{
		EventHelper.SafeCall(OnLizzardsRunAway);
	}

	public virtual void SendRewardsAfterConvert(List<LevelReward> rewards)
	{
		EventHelper.SafeCall(OnSendRewardsAfterConvert, rewards);
	}

	public virtual void SendRewardsBeforeConvert(List<LevelReward> rewards)
	{
		EventHelper.SafeCall(OnSendRewardsBeforeConvert, rewards);
	}

	public virtual void SetExtraBoosters()
	{
	}

	public virtual void FirstMove()
	{
		EventHelper.SafeCall(OnFirstMove);
	}

	public virtual void ExplosiveChainEnd(Vector3 pos, int length)
	{
		EventHelper.SafeCall(OnExplosiveChainEnd, pos, length);
	}

	public virtual void AddCollectItem(int slotId, int count)
	{
		EventHelper.SafeCall(OnAddCollectItem, slotId, count);
	}

	/// <summary>
	/// Orders ascending by Prior: with Prior 2 against 5 the result is -1, so the logic with Prior
	/// 2 sorts first; equal values give 0.
	/// </summary>
	public int CompareTo(IMatch3TaskLogic other)
	{
		return Prior != other.Prior ? ((Prior > other.Prior) ? 1 : -1) : 0;
	}

	/// <summary>
	/// Grants exit at once by invoking success when it is non-null; the base never calls denied, so
	/// any refusal has to come from an override.
	/// </summary>
	public virtual void TryExitFromLevel(Action success, Action denied)
	{
		if (success != null) success();
	}

	public virtual void EndSession()
	{

	}

	#endregion
}
