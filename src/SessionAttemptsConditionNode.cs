/*
 * Session condition: Update compares GameController's sessionAttempts with SessionAttempts by
 * Equal, Greater or Less; any other CompareType leaves _state unchanged.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

public class SessionAttemptsConditionNode : ConditionNode
{
	public int SessionAttempts;
	public CompareType CompareType;

	public override void Update()
	{
		if (CompareType == CompareType.Equal)
		{
			_state = GameController.Instance.sessionAttempts == SessionAttempts;
		}
		else if (CompareType == CompareType.Greater)
		{
			_state = GameController.Instance.sessionAttempts > SessionAttempts;
		}
		else if (CompareType == CompareType.Less)
		{
			_state = GameController.Instance.sessionAttempts < SessionAttempts;
		}
	}
}
