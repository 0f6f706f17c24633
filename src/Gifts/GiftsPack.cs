using System.Collections.Generic;
using UnityEngine;

namespace Gifts
{
    /// <summary>
    /// Gifts given together (by a cut-scene, a seasonal gift box).
    /// </summary>
    [CreateAssetMenu(menuName = "Gifts/GiftsPack")]
    public class GiftsPack : ScriptableObject
    {
        public List<GiftNode> giftList = new List<GiftNode>();

        public void ApplyAllGifts()
        {
            foreach (GiftNode gift in giftList)
            {
                if (gift != null)
                {
                    gift.ApplyGift();
                }
            }
        }
    }
}
