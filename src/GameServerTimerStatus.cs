/// <summary>
/// How far a server time estimate can be trusted: NotConnected before the first sync (device time),
/// NotReliable when the device clock drifted past the allowed window (clamped), Reliable otherwise.
/// </summary>
public enum GameServerTimerStatus
{
    NotConnected,
    NotReliable,
    Reliable
}
