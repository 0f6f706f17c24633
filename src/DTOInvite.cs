/*
 * Holds an invite record; the constructor only creates the empty currency map, so levelId and the
 * other values come from the caller.
 */
using System.Collections.Generic;

public class DTOInvite
{
    public int selectedFriendsCount;
    public string screenSource;
    public string triggeredBy;
    public Dictionary<int, int> currency;
    public int levelId;
    public int livesBalance;
    public bool isDepositor;

    public DTOInvite()
    {
        currency = new Dictionary<int, int>();
    }
}
