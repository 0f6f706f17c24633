/*
 * Connects the match-3 helper logic part to the task panel helper view. Init subscribes to level
 * start and session end. Each level start adds the progress and goal-selection handlers, and
 * session end removes them. A progress change fetches the view from the animation instance, queues
 * the collected count and sets the goal total.
 */
using UnityEngine;

public class TaskPanelHelperPart : TaskPanelAnimationPart
{
	private Match3LogicHelperPart _match3HelperPart;

	private TaskPanelHelperView _helperView;

	public TaskPanelHelperView GetHelperView()
	{
		return _helperView;
	}

	public override void OnInit()
	{
		base.OnInit();
		_match3HelperPart = base.EventItem.GetPart<Match3LogicHelperPart>();
		// Requires a Match3LogicHelperPart on the same event item; GetPart's result is used
		// without a check.
		_match3HelperPart.OnStartLevel += new System.Action(OnStart);
		_match3HelperPart.OnEndSession += new System.Action(OnFinish);
	}

	public void OnStart()
	{
		_match3HelperPart.OnValueChanged += new System.Action(SetProgress);
		_match3HelperPart.OnGoalSelected += new System.Action(SetLevelSettings);
	}

	public void OnFinish()
	{
		// Removal works with new delegate instances because delegates to the same method and
		// target compare equal.
		_match3HelperPart.OnValueChanged -= new System.Action(SetProgress);
		_match3HelperPart.OnGoalSelected -= new System.Action(SetLevelSettings);
	}

	public void SetProgress()
	{
		_helperView = TaskPanelAnimationInstance.GetComponent<TaskPanelHelperView>();
		_helperView.SetGoalsCollectCount(_match3HelperPart.GoalsCollectCount);
		_helperView.SetGoalCount(_match3HelperPart.GoalsCount);
	}

	public void SetLevelSettings()
	{
		// Uses the _helperView cached by SetProgress.
		_helperView.Goal.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetTaskSettings().GetIconByID(_match3HelperPart.CurrentGoalId);
	}
}
