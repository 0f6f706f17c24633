/// <summary>
/// Which Authorization header a request carries: "Session {session}" for ordinary calls,
/// "Bearer {token}" for linking a service, "Facebook {access token}" when there is no session yet.
/// </summary>
public enum GameServerAuthType
{
    Session,
    Bearer,
    Facebook
}
