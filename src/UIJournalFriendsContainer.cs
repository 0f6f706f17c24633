/*
 * Keeps a pooled UI list in step with the journal's friends. Each friend is added when missing,
 * and every listed friend's sprite and name are refreshed.
 */
using System.Collections.Generic;

public class UIJournalFriendsContainer : UIContainerWithPool<UIJournalFriend, JournalFriend>
{
    protected override string GetKey(JournalFriend origin)
	{
		return origin.Id;
	}

    public void UpdateContainer()
    {
        IEnumerable<JournalFriend> allJournalFriends = GameController.Instance.Journal.GetAllJournalFriends();

        foreach (JournalFriend journalFriend in allJournalFriends)
        {
            if (!Contains(journalFriend))
            {
                Add(journalFriend);
            }
            // This runs for existing entries too, so a friend unlocked later updates in place.
            GetByOrigin(journalFriend).UpdateImage();
        }
    }
}
