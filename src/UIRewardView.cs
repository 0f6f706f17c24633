/*
 * A single day cell in a reward list. SetData sets the lock, completed and claim states from the
 * shop status. It then shows either one product through a tooltip product view or a gift box for
 * multi-product packs, with glow on the main day. Claiming opens the reward popup; when its
 * callback fires, the cell switches to its completed look and runs the callback passed to SetData.
 * GiftPrefab picks the art for a single product.
 */
using Products;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIRewardView : MonoBehaviour
{
    public List<TextMeshProUGUI> dayTexts;
    public Transform rewardRoot;
    public GameObject lockObject;
    public GameObject completedObject;
    public GameObject getRewardButtonObject;
    public GameObject giftObject;
    public Image giftImage;
    public Image giftPanel;
    public Transform tooltipPosition;
    [Obsolete("Remove and use rewardsPrefabReference instead")]
    public GameObjectArraySO rewardsPrefab;
    public AssetBundleGameObjectArraySO rewardsPrefabReference;
    public UITooltipProduct productPrefab;

    public List<GameObject> glowElements;
    public List<GameObject> rewardGlowElements;
    public GameObject baseDayText;
    public SpriteArraySO giftSprites;
    public SpriteArraySO giftPanelSprites;

    protected ProductsPack rewards;
    protected int _rewardNumber;
    protected Action callback;

    public virtual void SetData(string _dayText, ProductsPack _rewards, Shop.Status status, int rewardNumber, bool isMainDay, Action _callback = null)
    {
        UpdateTexts(_dayText);

        lockObject.SetActive(status == Shop.Status.locked);
        completedObject.SetActive(status == Shop.Status.bought);
        getRewardButtonObject.SetActive(status == Shop.Status.unlocked);

        rewards = _rewards;
        _rewardNumber = rewardNumber;

        // An empty pack stops here, before the callback is stored, so any earlier callback is
        // kept.
        if (rewards.Products.Count == 0)
        {
            return;
        }

        if (rewards.Products.Count == 1)
        {
            SetSingleReward(isMainDay);
        }
        else
        {
            SetRewards(isMainDay);
        }

        callback = _callback;
    }

    protected virtual void SetRewards(bool isMainDay)
    {
        // The reward number picks a gift sprite, clamped to the array; for example, number 5 with
        // three sprites uses index 2.
        giftImage.sprite = giftSprites.array[Mathf.Clamp(_rewardNumber, 0, giftSprites.array.Length - 1)];

        baseDayText.SetActive(false);
        giftObject.SetActive(true);

        // Other days show the gift panel with the day text; the main day shows glow in place of
        // the text.
        if (!isMainDay)
        {
            giftPanel.sprite = giftPanelSprites.array[Mathf.Clamp(_rewardNumber, 0, giftPanelSprites.array.Length - 1)];
            giftPanel.gameObject.SetActive(true);
            baseDayText.SetActive(true);
        }
        else
        {
            foreach (var reward in rewardGlowElements)
                reward.SetActive(true);
            baseDayText.SetActive(false);
        }
    }

    protected virtual void SetSingleReward(bool isMainDay)
    {
        giftObject.SetActive(false);
        giftPanel.gameObject.SetActive(false);
        // Only the first product is displayed.
        productPrefab.SetOrigin(rewards.Products[0], GiftPrefab(rewards.Products[0]));

        if (isMainDay)
        {
            foreach (var glow in glowElements)
                glow.SetActive(true);
            baseDayText.SetActive(false);
        }
        else
        {
            baseDayText.SetActive(true);
        }
    }

    public virtual void ShowTooltip()
    {
        var window = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>("RewardTooltip");
        window.SetData(rewards.Products, rewardRoot.position);
        window.OpenPopup();
    }

    public virtual void GetRewards()
    {
        var window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>("RewardPopup");
        window.GiftsPack = rewards;
        // The popup's callback argument is ignored, so the reward counts as received whenever that
        // callback fires.
        window.OpenPopup(x => OnGetRewards());
    }

    protected virtual void OnGetRewards()
    {
        completedObject.SetActive(true);
        lockObject.SetActive(false);
        getRewardButtonObject.SetActive(false);

        foreach (var reward in rewardGlowElements)
            reward.SetActive(false);

        foreach (var glow in glowElements)
            glow.SetActive(false);

        // Multi-product packs now show their panel instead of the day text, while single products
        // show the day text again.
        if (rewards.Products.Count > 1)
        {
            giftPanel.sprite = giftPanelSprites.array[Mathf.Clamp(_rewardNumber, 0, giftPanelSprites.array.Length - 1)];
            giftPanel.gameObject.SetActive(true);
            baseDayText.SetActive(false);
        }
        else
        {
            baseDayText.SetActive(true);
        }

        EventHelper.SafeCall(callback);
    }

    public GameObject GiftPrefab(Product giftNode)
    {
        // Fallback order: first the prefab whose name appears in the product's source id (a prefab
        // named coins matches id coins_big), then the source's own art, then the first prefab.
        var rewardsData = rewardsPrefabReference.GetSource();
        GameObject prefab = rewardsData.array.FirstOrDefault(x => giftNode.Source.Id.Contains(x.name));
        if (prefab == null)
        {
            prefab = giftNode.Source.GetArt();
        }
        if (prefab == null)
        {
            prefab = rewardsData.array[0];
        }
        return prefab;
    }

    public void UpdateTexts(string _dayText)
    {
        foreach (var text in dayTexts)
            text.text = _dayText;
    }
}
