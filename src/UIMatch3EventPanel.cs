/*
 * A window that keeps a list of event parts. It hands out a part by type after linking the part
 * back to this panel, and hides every part when the window closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMatch3EventPanel : UIBaseWindow
{
    [SerializeField] RectTransform root;

    [SerializeField]
    private List<UIEventPart> uiParts = new List<UIEventPart>();

    public T GetUIPart<T>() where T : UIEventPart
    {
        // Returns the first part whose type is T or derives from it, so the list is expected to
        // hold such a part.
        var part = uiParts.Find(x => x is T) as T;
        part.Parent = this;
        return part;
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        for (int i = 0; i < uiParts.Count; i++)
            uiParts[i].Hide();
    }

}
