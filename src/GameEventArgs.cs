/// <summary>
/// Empty base type for payloads passed with game events.
/// </summary>
public class GameEventArgs
{
}
