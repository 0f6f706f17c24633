/*
 * Holds the button, label and toggle for one language-list entry.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UILanguageButton : MonoBehaviour
{
    public Button button;
    public TMP_Text text;
    public Toggle toggle;
}
