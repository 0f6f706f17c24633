/*
 * Test-mode button that forces the current level's session logic to finish immediately.
 */
using Match3Engine;
using UnityEngine;

public class FinishLevelButton : BaseTestObject
{
    public void OnButtonClick()
    {
        if (isTest)
        {
            SessionAssistant.logic.ForceFinish();
        }
    }
}
