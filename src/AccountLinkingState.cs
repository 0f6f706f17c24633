/// <summary>
/// Where an account is in the link.login handshake. An account starts, and returns after Unlink,
/// as NotLinked; GameServer.Login asks for Unlinked before it sends link.login, so both names
/// stand for the same state.
/// </summary>
public enum AccountLinkingState
{
    NotLinked,
    Unlinked = NotLinked,
    Linking,
    Linked
}
