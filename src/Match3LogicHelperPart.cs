using System;
using Match3Engine;
using Match3Engine.Core.EventSystem;

/// <summary>
/// Event part that follows one goal of the level being played: the first goal the level must
/// complete. It tells its listeners when a level starts and a session ends, which goal it follows
/// (OnGoalSelected) and how far that goal is (OnValueChanged: GoalsCollectCount of GoalsCount).
/// </summary>
public class Match3LogicHelperPart : Match3TaskLogicEventPart, ICollectHandler
{
	public event Action OnEndSession;
	public event Action OnValueChanged;
	public event Action OnGoalSelected;

	public int GoalsCollectCount { get; private set; }
	public int GoalsCount { get; private set; }
	public int CurrentGoalId { get; private set; } = -1;

	public override void OnInit()
	{
		CurrentGoalId = -1;
	}

	public override void StartLevel()
	{
		base.StartLevel();

		CurrentGoalId = -1;
		GoalsCollectCount = 0;
		GoalsCount = 0;

		CollectLevelLogic logic = SessionAssistant.logic as CollectLevelLogic;
		if (logic != null)
		{
			foreach (CollectingTask task in logic.TaskList)
			{
				if (task.IsNeedToComplete)
				{
					CurrentGoalId = task.TargetId;
					GoalsCollectCount = task.Collected;
					GoalsCount = task.Need;
					break;
				}
			}
		}

		EventManager.RemoveHandler(this);
		EventManager.AddHandler(this);

		// The progress comes first: the goal's view is set up by the first progress update.
		EventHelper.SafeCall(OnValueChanged);
		EventHelper.SafeCall(OnGoalSelected);
	}

	public void Collect(int id, int collected, int need, bool complete)
	{
		if (id != CurrentGoalId)
		{
			return;
		}

		GoalsCollectCount = collected;
		GoalsCount = need;
		EventHelper.SafeCall(OnValueChanged);
	}

	public override void EndSession()
	{
		base.EndSession();
		EventManager.RemoveHandler(this);
		EventHelper.SafeCall(OnEndSession);
	}
}
