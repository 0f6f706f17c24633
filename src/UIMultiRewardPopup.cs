/*
 * Lays out every reward of a mail in a row with a plus sign between neighbors. Each SetMail
 * destroys the items made for the previous mail, then instantiates a reward prefab named by each
 * reward and, before every reward after the first, a plus prefab; three rewards give reward, plus,
 * reward, plus, reward.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMultiRewardPopup : UIBaseMailPopup
{
    public UIAdvancedLayoutGroup layourGroup;

    private List<UIRewardItem> _rewardItems = new List<UIRewardItem>();
    private List<GameObject> _plusItems = new List<GameObject>();

    protected override void SetMail(Mail mail)
    {
        base.SetMail(mail);

        foreach (var item in _rewardItems)
        {
            Destroy(item.gameObject);
        }
        _rewardItems.Clear();
        
        foreach (GameObject item in _plusItems)
        {
            Destroy(item);
        }
        _plusItems.Clear();

        int i = 0;
        foreach (var reward in mail.Rewards)
        {
            // The first reward gets no plus in front of it.
            if (i != 0)
            {
                GameObject plusPrefab = ResourceManager.GetResource<GameObject>("RewardPrefabs", "DayCompletePlus");
                GameObject plus = Instantiate(plusPrefab);
                plus.transform.SetParent(layourGroup.transform, false);
                _plusItems.Add(plus);
            }
            GameObject rewardpref = ResourceManager.GetResource<GameObject>("RewardPrefabs", reward.GetUIPrefabName());
            UIRewardItem rewardItem = Instantiate(rewardpref).GetComponent<UIRewardItem>();
            rewardItem.SetReward(reward);
            
            rewardItem.transform.SetParent(layourGroup.transform, false);
            _rewardItems.Add(rewardItem);
            i++;
        }
        
        // Rebuilt once after all items are parented.
        layourGroup.RebuildLayout();
    }
}
