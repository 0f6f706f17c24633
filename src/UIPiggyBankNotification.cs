/*
 * Event notification that shows the piggy bank's balance, or a localized full text once the bank
 * is full. UpdateTimerText copies the bank balance into a changing value, and its listener
 * rewrites the label when the value differs. Selecting the notification clears the bank's
 * auto-shown popup flag. A language switch refreshes the label only in the full state.
 */
using InGameEvents;
using PiggyBank;
using TMPro;
using UnityEngine;

public class UIPiggyBankNotification : UIEventNotification, ILocalize
{
    public TMP_Text coinsInfo;

    protected ChangingValue<int> m_Balance;
    protected PiggyBank.PiggyBankEventItem m_PiggyBankItem;

    public override void Init(EventItem item)
    {
        m_PiggyBankItem = (PiggyBank.PiggyBankEventItem)item;
        base.Init(item);
        m_Balance.OnValueChanged.AddListener(OnBalanceChanged);
    }

    protected void OnBalanceChanged(int prevValue, int newValue)
    {
        if (newValue != prevValue)
        {
            if (coinsInfo)
            {
                coinsInfo.text = m_PiggyBankItem.IsFull == false 
                    ? newValue.ToString() 
                    : Language.Get("PiggyBank.Full", "Events");
            }
        }
    }

    public override void OnSelect()
    {
        base.OnSelect();
        m_PiggyBankItem.IsPopupAutoShown = false;
    }

    protected override void UpdateTimerText()
    {
        base.UpdateTimerText();

        m_Balance.Value = m_PiggyBankItem.Balance;
    }

    public void OnLanguageSwitch()
    {
        if (coinsInfo)
        {
            if (m_PiggyBankItem != null && m_PiggyBankItem.IsFull == true)
            {
                coinsInfo.text = Language.Get("PiggyBank.Full", "Events");
            }
        }
    }
}
