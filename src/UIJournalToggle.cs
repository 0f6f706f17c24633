/*
 * Unity component pairing a UI toggle with a page object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIJournalToggle : MonoBehaviour
{
    public Toggle toggle;
    public GameObject page;
    private bool isOn;

    public void OnClick(bool open)
    {
    }
}
