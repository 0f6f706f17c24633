/*
 * Component whose public test methods and mail popup close callback all have empty bodies.
 */
using UnityEngine;

public class TestRewardPopup : MonoBehaviour
{
    public TestRewardPopup()
    {
    }

    public void TestAddMail(string mailId)
    {
    }

    public void Test(string mailId)
    {
    }

    private void OnCloseMailPopupWindow(Mail mail, PopupCallbackParameters callbackParameters)
    {
    }
}
