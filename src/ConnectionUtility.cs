/// <summary>
/// Returns true only when GameServer is reachable and also reports online; if either check fails,
/// it returns false.
/// </summary>
public static class ConnectionUtility
{
    public static bool IsConnected()
    {
        if (GameServer.Instance.CheckReachability())
        {
            if (!GameServer.Instance.IsOnline())
            {
                return false;
            }
        }
        else
        {
            return false;
        }
        return true;
    }
}
