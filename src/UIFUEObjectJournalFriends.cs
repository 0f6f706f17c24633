/*
 * When the guide opens, it fetches the journal window, blocks escape on it and then force-opens
 * the journal through the game UI, keeping the window in a field.
 */
using UnityEngine;

public class UIFUEObjectJournalFriends : UIFUEObject
{
    UIQuestJournalWindow _journalWindow;

    public override void OnOpen(string key, UIGameFUEWindow fueWindow)
    {
        base.OnOpen(key, fueWindow);

        _journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        // Escape is blocked before the journal is opened.
        _journalWindow.PreventWindowEscape(true);

        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ForceOpenJournal();
    }
}
