/*
 * Shows a tutorial overlay with a text box and optional extra icons, and grows its background to
 * fit them. Each close path fires onComplete and onClose at most once, because each delegate is
 * cleared after it is called. A mask click only counts when the mask reports it is clickable.
 * CloseWindow always removes the extra icons and restores the background height.
 */
using System.Collections.Generic;
using DG.Tweening;
using Match3Engine.FUE;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIMatch3FUEWindow : UIBaseWindow
{
    #region PUBLIC VARIABLES

    public RectTransform textPanel;
    public TMPro.TMP_Text textElement;
    public RectTransform root;
    public RectTransform additionalIconsRoot;
    public UIFUEMaskController mask;
    public UITweenMoveAnimation tween;
    public List<GameObject> additionalIcons = new List<GameObject>();
    public UnityAction onClose;
    public UnityAction onComplete;
    public RectTransform back;
    #endregion

    #region PRIVATE VARIABLES
    /// <summary>
    /// Background height from before icons were added, restored by HideAdditionalIcons.
    /// </summary>
    float backHeight;

    #endregion

    #region PUBLIC METHODS

    /// <summary>
    /// Calls onClose and then clears it, so a second close does not call it again.
    /// </summary>
    public void CloseWindowButtonAction()
    {
        EventHelper.SafeCall(onClose);
        onClose = null;
    }

    /// <summary>
    /// Calls onComplete before onClose. Closing through CloseWindowButtonAction alone skips
    /// onComplete.
    /// </summary>
    public void CloseWindowByButton()
    {
        EventHelper.SafeCall(onComplete);
        onComplete = null;
        CloseWindowButtonAction();
    }

    public void CloseWindowByMask()
    {
        if (!mask.isClickable)
        {
            return;
        }

        if (mask.skipImage != null)
        {
            mask.skipImage.SetActive(false);
        }
        EventHelper.SafeCall(onComplete);
        onComplete = null;
        CloseWindowButtonAction();
    }

    public void ShowTextBox(string localizationTextKey)
    {
        textPanel.gameObject.SetActive(true);
        textElement.text = Language.Get(localizationTextKey, "FUE");
    }

    public void ShowAdditionalIcons(List<GameObject> icons)
    {
        // Background 200 high with icons 50 and 80 high becomes 200 + 80 = 280, because only the
        // tallest icon adds height.
        backHeight = back.rect.height;
        if (icons != null && icons.Count > 0)
        {
            float maxHeight = 0;
            additionalIconsRoot.gameObject.SetActive(true);
            for (int i = 0; i < icons.Count; i++)
            {
                GameObject p = Instantiate(icons[i], additionalIconsRoot);
                additionalIcons.Add(p);
                var height = p.GetComponent<RectTransform>().rect.height;
                if (maxHeight < height)
                {
                    maxHeight = height;
                }
            }
            back.sizeDelta = new Vector2(back.rect.width, backHeight + maxHeight);
        }
    }

    public void HideTextBox()
    {
        textPanel.gameObject.SetActive(false);
    }

    public void HideAdditionalIcons()
    {
        additionalIconsRoot.gameObject.SetActive(false);
        for (int i = 0; i < additionalIcons.Count; i++)
        {
            Destroy(additionalIcons[i].gameObject);
        }
        additionalIcons.Clear();
        // Resets the background to the height saved by ShowAdditionalIcons.
        back.sizeDelta = new Vector2(back.rect.width, backHeight);
    }

    /// <summary>
    /// The extra icons are cleaned up after the base close, whichever path closed the window.
    /// </summary>
    public override void CloseWindow()
    {
        base.CloseWindow();

        HideAdditionalIcons();
    }
    #endregion
}
