/*
 * Pairs a FUE name and a queue flag with two predicates that are re-evaluated on every call, one
 * deciding scheduling and one deciding when to show.
 */
using System;

public class SchedulableFUE
{
	private Func<bool> _shouldSheduleCondition;
	private Func<bool> _shouldLoadCondition;
	public bool IsQuenueFUE { get; private set; }
	public string Name { get; private set; }

	public SchedulableFUE(string fueName, Func<bool> shouldScheduleCondition, Func<bool> shouldLoadCondition, bool isQuenue = false)
	{
		IsQuenueFUE = isQuenue;
		Name = fueName;
		_shouldSheduleCondition = shouldScheduleCondition;
		_shouldLoadCondition = shouldLoadCondition;
	}

	public bool ShouldScheduleFUE()
	{
		return _shouldSheduleCondition.Invoke();
	}

	public bool ShouldShowFUE()
	{
		return _shouldLoadCondition.Invoke();
	}

}
