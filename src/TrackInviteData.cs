/*
 * Invite event data; currency starts empty, and levelId is not filled in automatically.
 */
using System.Collections.Generic;

public class TrackInviteData
{
    public int selectedFriendsCount;
    public string screenSource;
    public string triggeredBy;
    public Dictionary<int, int> currency;
    public int levelId;
    public int livesBalance;

    public bool isDepositor;

    public TrackInviteData() {
        currency = new Dictionary<int, int>();
    }
}
