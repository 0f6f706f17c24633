/*
 * First-use step for the journal photos. OnOpen blocks escape from the journal and opens it, and
 * the close button lifts that block before closing the first-use window.
 */
using UnityEngine;

public class UIFUEObjectHistoryPhotos : UIFUEObject
{
    UIQuestJournalWindow _journalWindow;

    public override void OnOpen(string key, UIGameFUEWindow fueWindow)
    {
        base.OnOpen(key, fueWindow);

        _journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _journalWindow.PreventWindowEscape(true);

        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenJournal();
    }

    public void OnCloseButtonClick()
    {
        _journalWindow.PreventWindowEscape(false);
        _fueWindow.CloseWindow();
    }
}
