/// <summary>
/// Save-resolution state: resolved, or resolving in general, on a mismatch, or when internet
/// becomes available.
/// </summary>
public enum ResolveStatus
{
    Resolved,
    ResolvingSaves,
    ResolvingSavesOnMismatch,
    ResolvingSavesOnInternetBecameAvailable,
}
