/*
 * Sends two tutorial sequence steps, in this order, to tutorial handlers through the analytics
 * controller.
 */
using UnityEngine;

public class TutorialStepActions : MonoBehaviour
{
    public void SendAnalytics()
    {
        MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(x=>x.TutorialSequence("tutorial_start"));
        MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(x=>x.TutorialSequence("dorbero_logo"));
    }
}
