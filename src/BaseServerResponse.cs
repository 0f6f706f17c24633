/*
 * Common envelope for JsonUtility-parsed replies: the raw status string maps to Ok for "ok",
 * ServerError for "WWWerror", and GameError for anything else, including null.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseServerResponse
{
	[SerializeField]
	protected string status;
	public int code;
	public string gameErrorMessage;
	
	public GameServerResponseStatus Status { get
		{
			return  "ok".Equals(status) 
			? GameServerResponseStatus.Ok
			: ("WWWerror".Equals(status) 
			? GameServerResponseStatus.ServerError
			: GameServerResponseStatus.GameError); 
		}
	}

    public string RawStatus
    {
        get { return status; }
    }
    
    // Устанавливает текст со статусом, в случае возникновения серверной ошибки
    public void SetStatus(string serverStatus)
    {
        status = serverStatus;
    }
}
