/*
 * Fills a localized format string, looked up by key and sheet, with the given value.
 */
using TMPro;
using UnityEngine;

public class UIStringEventItem : MonoBehaviour
{
    public TextMeshProUGUI text;

    public string sheet;

    public string key;

    public virtual void Init(int value)
    {
        text.text = string.Format(Language.Get(key, sheet), value);
    }
}
