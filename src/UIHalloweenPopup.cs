/*
 * Special event popup that shows its rewards as animated gifts, one per reward index. When the
 * base class finds a due reward, ReceivReward highlights that gift with a circle mask and fills it
 * with the reward's products. It also blocks closing and disables the level button. The player's
 * gift click starts the gift animation. The animation's callback then marks the reward received
 * after a short delay and unblocks the window.
 */
using UnityEngine;

public class UIHalloweenPopup : UISpecialEventPopup
{
    [Header("UIHalloweenPopup")]
    public UIAnimatedGiftList[] gifts;
    public FUECircleMask fueMask;
    private UIAnimatedGiftList m_currentGift;
    private int m_currentGiftIndex = -1;
    private bool _preventWindowClose;

    protected override void ReceivReward(int index)
    {
        if (index >= 0 && index < gifts.Length)
        {
            // Repeat calls for the gift already in progress are ignored, because UpdateElements
            // keeps offering the same unreceived reward until it is marked.
            if (m_currentGiftIndex == index)
                return;

            m_currentGiftIndex = index;
            m_currentGift = gifts[index];

            fueMask.circleRect.position = gifts[index].transform.position;
            fueMask.gameObject.SetActive(true);

            gifts[index].Init(m_RewardPart.rewards[index].pack.Products);
            // Stays set until the delayed action in OnGiftCallback runs; until then CloseWindow
            // does nothing.
            _preventWindowClose = true;
            match3Button.button.interactable = false;
        }
    }

    public override void UpdateElements()
    {
        base.UpdateElements();

        bool showProgress = false;
        for (int i = 0; i < gifts.Length; ++i)
        {
            // Each gifts[i] is paired with m_RewardPart.rewards[i].
            if (m_RewardPart == null)
            {
                gifts[i].Hide();
                continue;
            }

            if (gifts[i].level)
            {
                gifts[i].level.text = m_RewardPart.rewards[i].level.ToString();
            }

            if (m_RewardPart.rewards[i].Received)
            {
                gifts[i].Hide();
            }
            else
            {
                gifts[i].Show();
                showProgress = true;
            }
        }

        progressBar.gameObject.SetActive(showProgress);
        descriptionText.gameObject.SetActive(!showProgress);
    }

    public void OnGiftClick()
    {
        if (m_currentGift)
        {
            m_currentGift.OnGiftClick();

            fueMask.gameObject.SetActive(false);

            m_currentGift.callback = OnGiftCallback;
            // Cleared so a second click does nothing. m_currentGiftIndex is kept for the delayed
            // callback, which uses it to mark the reward.
            m_currentGift = null;
        }
    }

    protected virtual void OnGiftCallback(UIAnimatedProduct gift)
    {
        InvokeHelper.Invoke(() =>
        {
            m_RewardPart.ReceivedReward(m_currentGiftIndex);
            _preventWindowClose = false;
            match3Button.button.interactable = true;
        }, 0.766f);
    }

    public override void CloseWindow()
    {
        if (!_preventWindowClose)
        {
            base.CloseWindow();
        }
    }

    public void ShowRewardTooltip(int index)
    {
        var tooltip = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>("RewardTooltip");
        if (tooltip)
        {
            tooltip.SetData(m_RewardPart.rewards[index].pack.Products, gifts[index].transform.position);
            tooltip.OpenWindow();
        }
    }

}
