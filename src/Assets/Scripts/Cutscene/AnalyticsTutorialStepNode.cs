/*
 * Sends a tutorial step ID through the analytics controller's ITutorialHandler call and finishes
 * at once. ForceFinish sends it too, so a skipped node still reports the step. SendAnalytics is
 * virtual so that subclasses can swap the handler call.
 */
using Assets.Scripts.Cutscene;
using Assets.Scripts.UI;

namespace Assets.Scripts.Cutscene
{
  [NodeGroup("Analytics/TutorSequence")]
  public class AnalyticsTutorialStepNode : ActionNode
  {
    public string TutorialStepID = string.Empty;

    public override void Start()
    {
      base.Start();

      SendAnalytics();

      Finish();
    }

    public override void Finish()
    {
      base.Finish();
    }

    /// <summary>
    /// Left empty because the node already finishes inside Start.
    /// </summary>
    public override void Update()
    {
      
    }

    public override void ForceFinish()
    {
      base.ForceFinish();
      SendAnalytics();
    }

    public virtual void SendAnalytics()
    {
      AnalyticsController.Instance.Call<ITutorialHandler>(x => x.TutorialSequence(TutorialStepID));
    }
  }
}
