/*
 * Abstract row for a RequestInfo, with icon and texts; subclasses supply the click and
 * language-switch behavior.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class UIRequestItem : UIObject<RequestInfo>, ILocalize
{

    public Image iconImage;
    public TMP_Text OperationTextElement;
    public TMP_Text NameTextElement;
    /// <summary>
    /// Link back to the owning inbox container.
    /// </summary>
    public UILivesInboxContainer InboxContainer { get; set; }

    public abstract void OnButtonClick();

    public abstract void OnLanguageSwitch();
}
