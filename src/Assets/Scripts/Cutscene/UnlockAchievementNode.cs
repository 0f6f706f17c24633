/*
 * Reports achievementId to the achievements service when one exists and finishes at once;
 * ForceFinish reports it too, before the base force-finish rather than after.
 */
namespace Assets.Scripts.Cutscene
{
    using static SocialServices;
	using System;

    [Serializable]
	public class UnlockAchievementNode : ActionNode
	{
		public AchievementIds achievementId;

		public override void Start()
		{
			base.Start();
			UnlockAchievement();
			Finish();
		}

		public override void ForceFinish()
		{
			UnlockAchievement();
			base.ForceFinish();
		}

		private void UnlockAchievement()
		{
			if(Achievements.HasInstance)
			{
				Achievements.Instance.TryReportAchievement(achievementId);
			}
		}
	}
}
