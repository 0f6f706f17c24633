/*
 * Stores a level for each referral id in a list. SetReferralLevel updates the first entry with
 * that id or appends a new one. GetReferralLevel returns 0 for an id that was never set. Apply and
 * Update only call BaseData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ReferralsData : BaseData
{
    [System.Serializable]
    public class ReferralsItemData
    {
        public string id;
        public int lvl;
    }

    public List<ReferralsItemData> referrals = new List<ReferralsItemData>();

    public override void Apply()
    {
        base.Apply();
    }

    public override void Update()
    {
        base.Update();
    }

    public void SetReferralLevel(string id, int currentLevel)
    {
        int index = referrals.FindIndex(x => x.id == id);

        if (index != -1)
        {
            // ReferralsItemData is a class, so the entry in the list is changed in place with no
            // write-back.
            referrals[index].lvl = currentLevel;

        }
        else
        {
            referrals.Add(new ReferralsItemData(){id = id, lvl = currentLevel});
        }
    }
    
    public int GetReferralLevel(string id)
    {
        int index = referrals.FindIndex(x => x.id == id);
        return index == -1 ? 0 : referrals[index].lvl;
    }
}
