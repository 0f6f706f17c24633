using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Products;
using UnityEngine;

/// <summary>
/// Shop settings from the "settings" bundle: the product sources reward lists are made of, the
/// cut-scenes given as rewards, how long the game must have slept before offers are reloaded, and
/// how many offer notifications may show at once.
/// </summary>
[CreateAssetMenu(menuName = "Settings/IAPSettings")]
public class IAPSettings : ScriptableObject
{
    /// <summary>
    /// A cut-scene played as a reward, found by its id.
    /// </summary>
    [Serializable]
    public class CutsceneReward
    {
        public int id;
        public string name;
        public QuestObject cutsceneObject;

        public void StartCutscene(Action callback = null)
        {
            if (callback != null)
            {
                ActionManager.AddOnFinishCallback(callback);
            }

            MonoSingleton<ActionManager>.Instance.PlayQuestObject(cutsceneObject, new Assets.Scripts.Quests.Quest(), false);
        }
    }

    public List<ProductSource> productSources = new List<ProductSource>();
    public List<CutsceneReward> cutsceneRewards = new List<CutsceneReward>();
    public int sleepTimeForUpdate;
    public int maxNotificationsCount;

    public CutsceneReward GetCutsceneReward(int id)
    {
        return cutsceneRewards.Find(x => x.id == id);
    }

    /// <summary>
    /// A pack of the rewards: each reward's type names a product source (by product name or id);
    /// a type no source has is left out with a log line.
    /// </summary>
    public ProductsPack GetProductsPack(List<RewardData> rewards)
    {
        ProductsPack pack = CreateInstance<ProductsPack>();
        foreach (RewardData reward in rewards)
        {
            ProductSource source = productSources.Find(x => x != null && (x.ProductName == reward.type || x.Id == reward.type));
            if (source == null)
            {
                Debug.LogFormat("No product source for reward {0}", reward.type);
                continue;
            }

            Product product = new Product(reward.amount, source);
            product.ParentProductsPack = pack;
            pack.Products.Add(product);
        }

        return pack;
    }
}
