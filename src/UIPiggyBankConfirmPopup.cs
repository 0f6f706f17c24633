/*
 * Confirmation popup for the piggy bank event. Init stores the event item, and OpenWindow shows it
 * on top with the item's confirm text. The two button handlers close the window with Denied or
 * Accepted and leave the outcome to whoever receives the callback.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIPiggyBankConfirmPopup : UIEventWindow
{
    protected PiggyBank.PiggyBankEventItem m_PiggyBankEventItem;
    protected PiggyBank.PiggyBankBuyIapEventPart m_PiggyBankBuyIapPart;

    [SerializeField]
    protected TMP_Text m_ConfirmText;

    [SerializeField]
    protected Button m_ContinueButton;
    [SerializeField]
    protected Button m_CloseButton;

    public override void Init(InGameEvents.CompositeEventItem item)
    {
        base.Init(item);
        m_PiggyBankEventItem = (PiggyBank.PiggyBankEventItem)item;
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        // Moved to the last sibling so it draws above other windows under the same parent.
        transform.SetAsLastSibling();

        // While the bank is full the close button is hidden, so the player must answer with one of
        // the two buttons.
        m_CloseButton.gameObject.SetActive(!m_PiggyBankEventItem.IsFull);
        m_ConfirmText.text = m_PiggyBankEventItem.GetConfirm();
    }

    public void OnDenyButtonAction()
    {
        CloseWindow(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Denied });
    }

    public void OnConfirmButtonAction()
    {
        CloseWindow(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Accepted });
    }
}
