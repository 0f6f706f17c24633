/*
 * Analytics handler for tutorial sequence steps, keyed steps and tutorial completion.
 */
using UnityEngine;

public interface ITutorialHandler : IAnalyticsHandler
{
    void TutorialSequence(string tutorialStepID);
    void TutorialSequenceInt(string key);

    void TutorialComplete(string fueKey);
}
