/*
 * Data for one journal friend. Its sprite name depends on Unlocked, and its texts are looked up in
 * the "Journal" localization group by keys built from Id.
 */
using UnityEngine;

public class JournalFriend
{
    public string Id
    {
        get; set;
    }

    public bool Unlocked
    {
        get; set;
    }

    public string UnlockedSprite
    {
        get; set;
    }

    public string LockedSprite
    {
        get; set;
    }

    public string CurrentSpriteName
    {
        get
        {
            return Unlocked ? UnlockedSprite : LockedSprite;
        }
    }

    public string LocalizedName
    {
        get
        {
            // For Id "A" the key is "JournalFriends.A.Name"; the description uses the same pattern
            // with ".Desc".
            return Language.Get(string.Format("JournalFriends.{0}.Name", Id), "Journal");
        }
    }

    public string UnavailableName
    {
        get
        {
            return Language.Get("JournalFriends.Unavailable.Name", "Journal");
        }
    }

    public string LocalizedDescription
    {
        get
        {
            return Language.Get(string.Format("JournalFriends.{0}.Desc", Id), "Journal");
        }
    }
}
