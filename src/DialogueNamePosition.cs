/// <summary>
/// The side of the dialogue window the speaker's name is shown on.
/// </summary>
public enum DialogueNamePosition
{
    Left,
    Right
}
