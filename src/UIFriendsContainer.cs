/*
 * A pooled list of friend rows keyed by user Id, rebuilt from scratch from a list of friend infos.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIFriendsContainer : UIContainerWithPool<UIFriend, Friend, string>
{
    protected override string GetKey(Friend origin)
    {
        return origin.UserInfo.Id;
    }

    public void UpdateContainer(List<FacebookActions.FriendInfo> list)
    {
        DestroyAllInstances();

        foreach (var item in list)
        {
            Friend friend = new Friend { UserInfo = item, Key = item.Id };
            // Contains is checked before Add so that a friend already present is not added a
            // second time.
            if (!Contains(friend)) Add(friend);
        }
        UpdateContainer();
    }   

    protected override void DestroyInstance(UIFriend uiObject)
    {
        // Clearing the sprite before base destruction means the row no longer references the
        // downloaded picture.
        uiObject.iconImage.sprite = null;
        base.DestroyInstance(uiObject);
    }
}
