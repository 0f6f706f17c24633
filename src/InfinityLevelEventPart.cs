/*
 * Event part that runs an endless series of random match-3 levels for one level type and key. It
 * relies on the owning InfinityLevelsEventItem to keep a level block per type and key. On start it
 * sets up the block's level window and then picks a level. On each update for its own level, a
 * completed run picks the next level and resyncs the stage, and the event popup is shown at once
 * or after the running cutscene ends.
 */
using UnityEngine;

[Assets.Scripts.Cutscene.NodeGroup("InfinityLevel")]
public class InfinityLevelEventPart : LevelEventPart
{
	/// <summary>
	/// Seed the block's level window when it is unset, and their difference is the width of each
	/// stage step.
	/// </summary>
	[SerializeField] private int initialMinLevel;
	[SerializeField] private int initialMaxLevel;

	public int minRandomLevel;
	public int maxRandomLevel;
	public int tailSize;

	protected InfinityLevelsEventItem m_InfinityLevelsItem;

	/// <summary>
	/// Casts the owning event item once and caches it, giving null if the item is of another type.
	/// </summary>
	public InfinityLevelsEventItem InfinityLevelsEventItem
	{
		get
		{
			if (m_InfinityLevelsItem == null)
			{
				m_InfinityLevelsItem = EventItem as InfinityLevelsEventItem;
			}
			return m_InfinityLevelsItem;
		}
	}

	public override void StartEvent()
	{
		base.StartEvent();

		// The stage is set up before generating, so the block's range is seeded first.
		UpdateStage();
		GenerateNewLevel();
	}

	public override void UpdateEvent()
	{
		var matchType = Match3Engine.LevelLoadController.Match3Type;
		var levelKey = Match3Engine.LevelLoadController.LevelKey;

		// Only the level loaded for this part's key and type is handled. Other match-3 levels are
		// ignored.
		if (match3Data.key == levelKey && match3Data.type == matchType)
		{
			if (Match3Engine.LevelLoadController.Completed)
			{
				GenerateNewLevel();
				UpdateStage();
			}
			// A running cutscene defers the popup to its finish callback, so the two don't
			// overlap.
			if (!MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.IsRunning)
			{
				EventItem.ShowPopup();
			}
			else
			{
				Assets.Scripts.Cutscene.ActionManager.AddOnFinishCallback(EventItem.ShowPopup);
			}
		}
	}

	public virtual int GenerateNewLevel()
	{
		return InfinityLevelsEventItem.GenerateNewLevel(match3Data.type, match3Data.key, minRandomLevel, maxRandomLevel, tailSize);
	}

	public virtual void UpdateStage()
	{
		InfinityLevelsEventItem.UpdateStage(match3Data.type, match3Data.key, initialMinLevel, initialMaxLevel);
	}

	public virtual void IncreaseStage()
	{
		InfinityLevelsEventItem.IncreaseStage(match3Data.type, match3Data.key, initialMinLevel, initialMaxLevel);
	}

	public LevelBlock GetBlock()
	{
		return InfinityLevelsEventItem.GetBlock(match3Data.type, match3Data.key);
	}
}
