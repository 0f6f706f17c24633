/// <summary>
/// Tests whether the game server reports its time as Reliable. CheckWithWarning also opens the
/// "HintPopup" window with a localized no-internet text and a do-nothing callback when it is not.
/// CheckRelevantTime runs the same test for a given server time and shows nothing.
/// </summary>
public class ReliableTimeUtility
{
    public static bool CheckWithWarning()
    {
        if (GameServer.Instance.GetServerTime().status == GameServerTimerStatus.Reliable)
        {
            return true;
        }
        else
        {
            UIHintPopup hintPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
            hintPopup.OpenPopup(delegate(PopupCallbackParameters popupParams) { return; }, Language.Get("Teams.NoInternet", "Journal"), 2f);
            return false;
        }
    }

    public static bool CheckRelevantTime(int serverTime)
    {
        if (GameServer.Instance.GetServerTime(serverTime).status == GameServerTimerStatus.Reliable)
        {
            return true;
        }
        return false;
    }
}
