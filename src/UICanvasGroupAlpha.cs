/*
 * Hides or shows a CanvasGroup by setting its alpha to 1 or 0. The GameObject stays active. Only
 * SetActive and SetInteractable change interactability.
 */
using UnityEngine;

public class UICanvasGroupAlpha : MonoBehaviour
{
    public CanvasGroup canvasGroup;

    public void Show(bool visible = true)
    {
        canvasGroup.alpha = visible ? 1 : 0;
    }

    /// <summary>
    /// With no argument Hide hides, but passing true makes it show.
    /// </summary>
    public void Hide(bool visible = false)
    {
        canvasGroup.alpha = visible ? 1 : 0;
    }

    public void SetActive(bool value)
    {
        canvasGroup.alpha = value ? 1 : 0;
        canvasGroup.interactable = value;
    }

    public void SetInteractable(bool value)
    {
        canvasGroup.interactable = value;
    }

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset. It fills canvasGroup
    /// from this GameObject when one is there.
    /// </summary>
    private void Reset()
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup)
        {
            this.canvasGroup = canvasGroup;
        }
    }
}
