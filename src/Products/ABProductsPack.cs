/*
 * Pack that delegates to one of several child packs chosen by an A/B test variant. GetProductsPack
 * asks the A/B controller for the variant of packId and uses it as an index into packs. It falls
 * back to the first pack when there is no controller, when the variant is -1 or when the variant
 * is out of range. Each override below forwards to the chosen pack, so the key, the source ids,
 * tracking and use all follow the current variant.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Products
{
    [CreateAssetMenu(menuName = "Products/Packs/ABProductsPack")]
    public class ABProductsPack : BaseProductsPack
    {
        [SerializeField] private string packId;
        [SerializeField] private List<BaseProductsPack> packs = new List<BaseProductsPack>();

        public BaseProductsPack GetProductsPack()
        {
            var abController = ResourceManager.GetABTestController();

            if(abController)
            {
                var variant = abController.GetVariant(packId);

                // With three packs, variant 2 returns packs[2], while variant 5 or -1 falls back
                // to packs[0].
                if(variant < packs.Count &&  variant != -1)
                    return packs[variant];
            }

            // Requires at least one pack, because this indexer throws on an empty list.
            return packs[0];
        }

        /// <summary>
        /// Makes the same choice as above and casts the result to T; the as cast gives null when
        /// the chosen pack is not a T.
        /// </summary>
        public T GetProductsPack<T>() where T : BaseProductsPack
        {
            var abController = ResourceManager.GetABTestController();

            if(abController)
            {
                var variant = abController.GetVariant(packId);

                if(variant < packs.Count && variant != -1)
                    return packs[variant] as T;
            }

            return packs[0] as T;
        }

        public override string Key
        {
            get { return GetProductsPack().Key; }
        }

        public override void Use()
        {
            GetProductsPack().Use();
        }

        public override string SourceId
        {
            get { return GetProductsPack().SourceId; }
            // Setters write through to the chosen pack, so a value set here belongs to whichever
            // variant is active at that moment.
            internal set { GetProductsPack().SourceId = value; }
        }

        public override int SourceTypeId
        {
            get { return GetProductsPack().SourceTypeId; }
            internal set { GetProductsPack().SourceTypeId = value; }
        }

        public override void Track(int productActionId)
        {
            GetProductsPack().Track(productActionId);
        }

        public override void Track(int productActionId, string adsPlacement)
        {
            GetProductsPack().Track(productActionId, adsPlacement);
        }

        public override List<BaseProduct> GetBaseProducts()
        {
            return GetProductsPack().GetBaseProducts();
        }
    }
}
