/*
 * Streak item that places each product's UI at the matching point; points needs at least as many
 * entries as the pack has products.
 */
using UnityEngine;

public class UIStreakItemWithPoints : UIStreakItem
{
    public RectTransform[] points;
    
    protected override void SpawnRewards(Products.ProductsPack pack)
    {
        for (int i = 0; i < pack.Products.Count; i++)
        {
            var res         = pack.Products[i].Source.GetUI();
            var reward = this.InstantiateClone(res, points[i]);
            reward.Origin   = pack.Products[i];
            // Resets the local pose so that the reward sits exactly on its point.
            reward.transform.localPosition = Vector3.zero;
            reward.transform.localRotation = Quaternion.identity;
        }
    }
}
