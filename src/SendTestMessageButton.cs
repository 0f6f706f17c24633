/*
 * Test-mode button that sends a batch of numbered chat messages through the teams controller, with
 * the count read from an input field.
 */
using TMPro;
using UnityEngine;

public class SendTestMessageButton : BaseTestObject
{
    public TMP_InputField messagesInputCount;

    private int messagesCount;

    public void OnButtonClick()
    {
        if(isTest)
        {
            // Empty input means one message. Otherwise int.Parse throws on non-numeric text, and
            // zero or negative counts send nothing.
            if (string.IsNullOrEmpty(messagesInputCount.text))
                messagesCount = 1;
            else
                messagesCount = int.Parse(messagesInputCount.text);

            for (int i = 0; i < messagesCount; i++)
                MonoSingleton<GameController>.Instance.TeamsController.SendChatMessage("message", string.Format("Test message {0}", i));
            
        }
    }
}
