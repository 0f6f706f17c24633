/*
 * Holds an account's id, bearer token and optional session, tracks its linking state, and turns
 * those credentials into authorization strings per auth type. The constructor marks the account
 * Linked only when a non-empty session is passed. StartLinking, SetLinked and Unlink then move the
 * state. IsAuthorized and GetAuthorizationString both switch on the same auth types, and for
 * Facebook both consult the current login.
 */
using Facebook.Unity;
using JetBrains.Annotations;

public class GameServerAccount : IGameServerCredentials
{
    public GameServerAccount(string id, string token, string session = null)
    {
        Id = id;
        Token = token;
        Session = session;

        // A null or empty session starts the account as NotLinked, and any other value starts it
        // as Linked.
        LinkingState = string.IsNullOrEmpty(session) ? AccountLinkingState.NotLinked : AccountLinkingState.Linked;
        SaveDate = null;
    }

    public AccountLinkingState LinkingState { get; private set; }
    public GameServerAuthType AuthType { get; private set; }

    public string Id { get; private set; }
    public string Token { get; private set; }
    public string Session { get; private set; }

    [CanBeNull]
    public string SaveDate { get; set; }

    public SaveRequest DelayedSaveRequestBody { get; set; }
    public SaveRequest InProgressSaveRequestBody { get; set; }

    public void StartLinking()
    {
        LinkingState = AccountLinkingState.Linking;
    }

    public void SetLinked(string session)
    {
        LinkingState = AccountLinkingState.Linked;
        Session = session;
    }

    /// <summary>
    /// Only the state changes here, and Session keeps its value, so IsAuthorized(Session) can still
    /// return true afterwards.
    /// </summary>
    public void Unlink()
    {
        LinkingState = AccountLinkingState.NotLinked;
    }

    /// <summary>
    /// This is true once any non-null SaveDate has been assigned, because the constructor always
    /// starts it as null.
    /// </summary>
    public bool IsSynchronized()
    {
        return SaveDate != null;
    }

    public bool IsAuthorized(GameServerAuthType authType)
    {
        switch (authType)
        {
            case GameServerAuthType.Bearer:
                return !string.IsNullOrEmpty(Token);
            case GameServerAuthType.Facebook:
                return FacebookActions.IsFacebookLoggedIn();
            case GameServerAuthType.Session:
                return !string.IsNullOrEmpty(Session);
            default:
                return false;
        }
    }

    /// <summary>
    /// For example, with Session "abc" the default call returns "Session abc". A null session still
    /// yields "Session " with a trailing space.
    /// </summary>
    public string GetAuthorizationString(GameServerAuthType authType = GameServerAuthType.Session)
    {
        switch (authType)
        {
            case GameServerAuthType.Bearer:
                return $"Bearer {Token}";
            case GameServerAuthType.Facebook:
                if (FacebookActions.IsFacebookLoggedIn())
                {
                    return $"Facebook {AccessToken.CurrentAccessToken.TokenString}";
                }
                // A Facebook request without a current login falls through to the null return, as
                // does any type not listed.
                break;
            case GameServerAuthType.Session:
                return $"Session {Session}";
        }

        return null;
    }

    public void UpdateSessionId(string newSessionId)
    {
        Session = newSessionId;
    }
}
