/*
 * Counts progress for match-3 levels played under an event. The logic applies only when the loaded
 * level matches a listed type and key, and each reward send before conversion adds progressStep
 * while Progress is below maxProgress. The window variant also waits, after completing the level,
 * for a named window to close.
 */
using Assets.Scripts.Cutscene;
using Match3Engine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Match3TaskLogic : InGameEvents.CoreTaskLogicEventPart, InGameEvents.ISavePart
{
	[SerializeField]
	protected List<Match3EventData> match3Data = new List<Match3EventData>();

	[SerializeField]
	protected int progressStep = 1;

	[SerializeField]
	protected int maxProgress;

	protected InGameEvents.SpecialEventItem m_specialEventItem;

	public int Progress { get; set; }

	public override void OnInit()
	{
		m_specialEventItem = (InGameEvents.SpecialEventItem)EventItem;
	}

	public override bool IsLogicAvailable()
	{
		return match3Data.FindIndex((Match3EventData x) => x.type == LevelLoadController.Match3Type && x.key == LevelLoadController.LevelKey) != -1;
	}

	public override void SendRewardsBeforeConvert(List<Match3Level.LevelReward> rewards)
	{
		// The cap is checked before adding, so the total can pass it: with maxProgress 10, step 3
		// and Progress 9, it becomes 12.
		if (Progress < maxProgress)
		{
			Progress += progressStep;
		}
		base.SendRewardsBeforeConvert(rewards);
	}

	public virtual void Load(EventData.SEvent sEvent)
	{
		Progress = sEvent.progress;
	}

	public virtual void Save(EventData.SEvent sEvent)
	{
		sEvent.progress = Progress;
	}
}
public class Match3TaskLogicWithWindow : Match3TaskLogic
{
	[SerializeField]
	protected string m_WindowId;

	protected UIBaseWindow m_SubPartsContainer;

	public override IEnumerator FinishLevelRoutine()
	{
		m_SubPartsContainer = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseWindow>(m_WindowId);
		CompleteLevel();
		yield return new WaitUntil(() => (m_SubPartsContainer == null) || m_SubPartsContainer.IsWindowCompletelyClosed());
	}
}
