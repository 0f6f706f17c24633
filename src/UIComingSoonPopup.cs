/*
 * Shows a short localized message and closes itself timeToClose seconds after opening. The SetData
 * methods return the window so a call can chain into opening.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class UIComingSoonPopup : UIBaseWindow
{
    [SerializeField]
    private float timeToClose;

    [SerializeField]
    private TMP_Text _textElement;
    [SerializeField]
    private string _textSheetTitle;
    [SerializeField]
    private string _boosterTextKey;
    [SerializeField]
    private string _comingSoonTextKey;
    [SerializeField]
    private string _journalTabTextKey;

    public override void OpenWindow()
    {
        base.OpenWindow();
        // The timer starts at every open, so the message closes on its own without any button.
        StartCoroutine(CloseWindowInTime());
    }

    public UIBaseWindow SetData(string text)
    {
        _textElement.text = text;
        return this;
    }

    public UIBaseWindow SetData(BoosterType type)
    {
        // _boosterTextKey is a format string whose {0} gets the booster type's enum name.
        return SetData(Language.Get(string.Format(_boosterTextKey, type.ToString()), _textSheetTitle));
    }

    public UIBaseWindow SetDataComingSoon()
    {
        return SetData(Language.Get(_comingSoonTextKey, _textSheetTitle));
    }

    public UIBaseWindow SetDataJournalTab(string tabName)
    {
        // _journalTabTextKey's {0} gets the tab name.
        return SetData(Language.Get(string.Format(_journalTabTextKey, tabName), _textSheetTitle));
    }

    public IEnumerator CloseWindowInTime()
    {
        yield return new WaitForSeconds(timeToClose);
        CloseWindow();
    }
}
