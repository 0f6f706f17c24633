/*
 * Test-mode buttons that add or remove one move from the static session move counter on each
 * click.
 */
using Match3Engine;
using UnityEngine;

public class AddMovesButton : BaseTestObject
{
    public void OnPlusButtonClick()
    {
        if (isTest)
        {
            SessionAssistant.MovesCount++;
        }
    }

    public void OnMinusButtonClick()
    {
        if (isTest)
        {
            SessionAssistant.MovesCount--;
        }
    }
}
