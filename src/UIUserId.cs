/*
 * Shows the current user id from the game server. It fills the label at start and refreshes it
 * after each successful login.
 */
using UnityEngine;
using TMPro;

public class UIUserId : MonoBehaviour
{
    public TMP_Text text;

    private void Start()
    {
        // If no server instance exists at Start, the label is never filled and no login
        // subscription is made.
        if(GameServer.HasInstance)
        {
            GetUserId();
            GameServer.Instance.OnLogin += OnLogin;
        }
    }

    private void OnLogin(LoginResponse obj)
    {
        if(obj.Status == GameServerResponseStatus.Ok)
        {
            GetUserId();
        }
    }

    private void OnDestroy()
    {
        if(GameServer.HasInstance)
        {
            // The handler is removed on destroy so the server does not keep calling into a
            // destroyed label.
            GameServer.Instance.OnLogin -= OnLogin;
        }
    }

    void GetUserId()
    {
        text.text = GameServer.Instance.GetActualId;
    }

}
