/*
 * A variant of the tutorial step analytics node that reports the step ID through the handler's
 * TutorialSequenceInt call instead of TutorialSequence.
 */
namespace Assets.Scripts.Cutscene
{
  [NodeGroup("Analytics/TutorSequence")]
  public class AnalyticsTutorialStepIntNode : AnalyticsTutorialStepNode
  {

    public override void SendAnalytics()
    {
      AnalyticsController.Instance.Call<ITutorialHandler>(x => x.TutorialSequenceInt(TutorialStepID));
    }
  }
}
