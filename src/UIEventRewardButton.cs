/*
 * Button for one reward of the event window's item, chosen by rewardIndex. It hides itself once
 * that reward has been received. When clicked, it opens the reward popup named windowId with the
 * reward's pack.
 */
using UnityEngine;

public class UIEventRewardButton : MonoBehaviour
{
    public UIEventWindow eventWindow;
    public string windowId;
    public int rewardIndex;

    private void OnEnable()
    {
        var part = eventWindow.Item.GetPart<RewardPart>();
        var reward = part.rewards[rewardIndex];

        if (reward.Received)
        {
            gameObject.SetActive(false);
        }
    }

    public void ShowReward()
    {
        RewardPart part = eventWindow.Item.GetPart<RewardPart>();
        RewardEventData reward = part.rewards[rewardIndex];
        if (!reward.Received)
        {
            var window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(windowId);

            if (window)
            {
                window.GiftsPack = reward.pack;

                window.OpenPopup(x =>
                {
                    // The reward is marked received only when the popup calls back.
                    part.ReceivedReward(rewardIndex);
                    return;
                }, false);
            }
        }
        // The button hides after any click, whether or not a popup was found and opened.
        gameObject.SetActive(false);
    }
}
