/// <summary>
/// Choice between keeping local saves and taking the server's saves.
/// </summary>
public enum ResolveResult
{
    KeepLocalSaves,
    GetServerSaves,
}
