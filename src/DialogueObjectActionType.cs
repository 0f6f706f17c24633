/// <summary>
/// What happens to a character in a dialogue: shown or hidden (animated or at once), made the
/// speaking (active) or listening (passive) one, or removed.
/// </summary>
public enum DialogueObjectActionType
{
    Show,
    ShowImmediately,
    Hide,
    HideImmediately,
    MakeActive,
    MakePassive,
    Destroy
}
