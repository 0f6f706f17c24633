/// <summary>
/// How a server reply ended: "ok" is Ok, a transport failure ("WWWerror") is ServerError, and any
/// other status string the server sent is GameError (see BaseServerResponse.Status).
/// </summary>
public enum GameServerResponseStatus
{
    Ok,
    ServerError,
    GameError
}
