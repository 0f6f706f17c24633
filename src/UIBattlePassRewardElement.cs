/*
 * One battle pass reward cell. Init stores the part, the reward data and the pack and sets the
 * art. UpdateElement switches the state object groups and raises onReady when the reward goes from
 * not ready to ready. Claiming calls the part with UpdateElement as the callback, so the cell can
 * refresh its state.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using Products;

public class UIBattlePassRewardElement : MonoBehaviour
{
    public UIBaseProduct artContainer;
    public GameObject[] getObjects;
    public GameObject[] receivedObjects;
    public GameObject[] notReadyObjects;
    public GameObject[] lockedObjects;
    public UnityEvent onReady;
    InGameEvents.BattlePassPart.BattlePassRewardData rewardData;
    InGameEvents.BattlePassPart eventPart;
    ProductsPack pack;
    bool notReadyBefore = false;
    public void Init(InGameEvents.BattlePassPart eventPart, InGameEvents.BattlePassPart.BattlePassRewardData rewardData, ProductsPack pack)
    {
        this.eventPart = eventPart;
        this.rewardData = rewardData;
        this.pack = pack;
        InitRewardsUI();
    }
    void InitRewardsUI()
    {
        // Origin is overwritten for each product, so the last product in the pack ends up shown.
        foreach (var product in pack.Products)
        {
            artContainer.Origin = product;
        }
    }
    public void UpdateElement()
    {
        // Ready means progress has reached the goal. Free rewards count as purchased, so only paid
        // rewards can be locked, and "get" shows only when a reward is ready, unreceived and
        // purchased.
        var ready = eventPart.Progress >= rewardData.goal;
        var received = eventPart.IsRewardReceived(rewardData.rewardIndex);
        var purchased = !rewardData.paid || eventPart.IsPurchased;
        if (lockedObjects != null)
        {
            SetActive(lockedObjects, !purchased);
        }
        SetActive(getObjects, ready && !received && purchased);
        SetActive(receivedObjects, ready && received);
        SetActive(notReadyObjects, !ready);
        // notReadyBefore starts false, so onReady never fires on the first update, only when an
        // earlier update saw the reward not ready.
        if (notReadyBefore)
        {
            if (ready)
            {
                onReady.Invoke();
            }
        }
        notReadyBefore = !ready;

    }
    public void OnReceivRewardClick()
    {
        eventPart.ReciveReward(rewardData, UpdateElement);
       
    }

    void SetActive(GameObject[] gameObjects, bool value)
    {
        foreach (var obj in gameObjects)
        {
            obj.SetActive(value);
        }
    }
    void SetActive(GameObject gameObject, bool value)
    {
        gameObject.SetActive(value);
    }
}
