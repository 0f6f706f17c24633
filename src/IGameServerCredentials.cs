/// <summary>
/// Credential source that answers, per GameServerAuthType, whether it is authorized and which
/// authorization string it holds.
/// </summary>
public interface IGameServerCredentials
{
	bool IsAuthorized(GameServerAuthType authType);
	string GetAuthorizationString(GameServerAuthType authType);
}
