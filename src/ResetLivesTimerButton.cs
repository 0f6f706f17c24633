/*
 * Test-mode button that zeroes the teams controller's last lives request time.
 */
using UnityEngine;

public class ResetLivesTimerButton : BaseTestObject {
    public void OnButtonClick ()
    {
        if (isTest)
        {
            MonoSingleton<GameController>.Instance.TeamsController.LastLivesRequestTime = 0;
        }
    }
}
