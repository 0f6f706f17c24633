/*
 * Finishes at once on Start without sending anything; ForceFinish only runs the base behaviour.
 */
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene {
	[NodeGroup("Analytics/TutorSequence")]
	public class AnalyticsTournamentTutorSeqNode : ActionNode {
		public int tutorialStepId;

		public override void Start() {
			base.Start();

			Finish();
		}

		public override void ForceFinish() {
			base.ForceFinish();
		}
	}
}
