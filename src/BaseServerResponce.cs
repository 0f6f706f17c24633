/*
 * Base class for serializable server replies. It maps the raw status string to a
 * GameServerResponseStatus and carries code and gameErrorMessage alongside.
 */
using UnityEngine;

[System.Serializable]
public class BaseServerResponce
{
    [SerializeField]
    protected string status;
    
	public int code;			
	public string gameErrorMessage;
	
    /// <summary>
    /// Only "ok" maps to Ok and only "WWWerror" maps to ServerError. Any other value, null
    /// included, becomes GameError.
    /// </summary>
    public GameServerResponseStatus Status
    {
        get
        {
            if ("ok".Equals(status))
                return GameServerResponseStatus.Ok;
            if ("WWWerror".Equals(status))
                return GameServerResponseStatus.ServerError;                
            return GameServerResponseStatus.GameError;
        }
    }

    public string RawStatus {
        get {
            return status;
        }
    }

    public void SetStatus(string serverStatus)
    {
        status = serverStatus;
    }
}
