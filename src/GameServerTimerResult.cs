/// <summary>
/// A server time estimate in unix seconds together with how reliable it is.
/// </summary>
public class GameServerTimerResult
{
    public GameServerTimerStatus status;
    public int value;
}
