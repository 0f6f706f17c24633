/*
 * Marks the condition met while the game controller's absence time in seconds lies within the
 * inclusive range minAbsenceTime to maxAbsenceTime.
 */
namespace Assets.Scripts.Cutscene
{
	using Quests;

	[NodeGroup("Old")]
	class AbsenceTimeConditionNode : ConditionNode
	{
		public int minAbsenceTime;
		public int maxAbsenceTime;

		public override void Update()
		{
            _state = MonoSingleton<GameController>.Instance.AbsenceTimeInSeconds >= minAbsenceTime &&
				MonoSingleton<GameController>.Instance.AbsenceTimeInSeconds <= maxAbsenceTime;
		}
	}
}
