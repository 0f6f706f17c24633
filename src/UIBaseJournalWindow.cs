/*
 * Journal window base that shows or hides InputBlocker to block or restore input.
 */
using UnityEngine;

public class UIBaseJournalWindow : UISimpleWindow
{

    public GameObject InputBlocker;

    public void BlockInput()
    {
        InputBlocker.SetActive(true);
    }

    public void UnlockInput()
    {
        InputBlocker.SetActive(false);
    }

}
