/*
 * Builds two snapshot objects for a special offer: one for when the offer is shown and one for
 * when it is bought. Each object's public fields are filled in its constructor from the offer and
 * from game-wide singletons. Both constructors first collect product keys into offersShowed. They
 * then read the current match-3 level, the depositor flag from IAP history, a combined bundle
 * version string and the ids of active segments. The show-up snapshot looks for packs on the offer
 * itself and records its seconds left. The purchase snapshot looks for packs on the parent offer
 * of a mini pack, and leaves timeToEnd and the purchase fields for the caller.
 */
namespace Bank
{
    using System.Collections.Generic;
    using Assets.Scripts.Core;

    public class DTOOfferShowUp
    {
        public ISpecialOffer specialOffer;
        public int timeToEnd;
        public bool isAuto;
        /// <summary>
        /// Product keys without repeats among the packs, starting with the offer's own key when the
        /// offer is a product.
        /// </summary>
        public List<string> offersShowed = new List<string>();

        // Params
        public int levelId;
        public bool isClientDepositor;
        public string fullBundleVer;
        public List<int> segments = new List<int>();

        public DTOOfferShowUp(ISpecialOffer specialOffer)
        {
            this.specialOffer = specialOffer;
            // With a null offer the key list stays empty and timeToEnd keeps 0, but the shared
            // params below are still read.
            if (specialOffer != null)
            {
                if (specialOffer is ISpecialOfferProduct)
                {
                    this.offersShowed.Add(((ISpecialOfferProduct)specialOffer).GetProductKey());
                }

                var isCombinedSpecialOffer = specialOffer as ICombinedSpecialOffer;

                if (isCombinedSpecialOffer != null)
                {
                    var specialOfferPacks = isCombinedSpecialOffer.Packs;
                    for (var i = 0; i < specialOfferPacks.Length; i++)
                    {
                        var specialOfferPack = specialOfferPacks[i];
                        // Sold-out packs are left out, so only packs still on sale are listed.
                        if (specialOfferPack.IsSoldOut())
                        {
                            continue;
                        }

                        // Contains skips a pack key that is already in the list, for example one
                        // equal to the offer's own key.
                        if (specialOfferPack is ISpecialOfferProduct && !this.offersShowed.Contains(((ISpecialOfferProduct)specialOfferPack).GetProductKey()))
                        {
                            this.offersShowed.Add(((ISpecialOfferProduct)specialOfferPack).GetProductKey());
                        }
                    }
                }

                timeToEnd = specialOffer.GetSecondsLeft();
            }

            levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
            isClientDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor();

            var bundleParams = MonoSingleton<AssetBundlesLoader>.Instance.ServerBundlesStorage.Bundles["settings"];
            var bundleVersion = bundleParams.version;
            var majorBundleVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
            // Major version first, then the settings bundle version: major 3 and bundle 12 give
            // "3.12".
            fullBundleVer = string.Format("{0}.{1}", majorBundleVersion, bundleVersion);
            var segments = MonoSingleton<GameController>.Instance.SpecialOffers._segments;
            foreach (var segment in segments)
            {
                if (segment.Value.IsActive())
                {
                    // Only active segments are kept; an Id that is not an integer string makes
                    // int.Parse throw, and the constructor fails.
                    this.segments.Add(int.Parse(segment.Value.Id));
                }
            }
        }
    }

    public class DTOOfferPurchase
    {
        public ISpecialOffer specialOffer;
        public int timeToEnd;
        public string purchaseName;
        public float price;
        public bool isAuto;
        public string result;
        public List<string> offersShowed = new List<string>();
        public bool isNewDepositor;

        // Params
        public int levelId;
        public bool isClientDepositor;
        public string fullBundleVer;
        public List<int> segments = new List<int>();

        public DTOOfferPurchase(ISpecialOffer specialOffer)
        {
            this.specialOffer = specialOffer;
            if (specialOffer != null)
            {
                if (specialOffer is ISpecialOfferProduct)
                {
                    this.offersShowed.Add(((ISpecialOfferProduct)specialOffer).GetProductKey());
                }

                // Here the packs come from the parent of a mini pack, so a combined offer passed
                // in directly adds no pack keys.
                var offerMiniPack = specialOffer as IOfferMiniPack;
                if (offerMiniPack != null)
                {
                    var isCombinedSpecialOffer = offerMiniPack.ParrentOffer as ICombinedSpecialOffer;
                    if (isCombinedSpecialOffer != null)
                    {
                        var specialOfferPacks = isCombinedSpecialOffer.Packs;
                        for (var i = 0; i < specialOfferPacks.Length; i++)
                        {
                            var specialOfferPack = specialOfferPacks[i];
                            if (specialOfferPack.IsSoldOut())
                            {
                                continue;
                            }

                            if (specialOfferPack is ISpecialOfferProduct && !this.offersShowed.Contains(((ISpecialOfferProduct)specialOfferPack).GetProductKey()))
                            {
                                this.offersShowed.Add(((ISpecialOfferProduct)specialOfferPack).GetProductKey());
                            }
                        }
                    }
                }
            }

            // timeToEnd, purchaseName, price, isAuto, result and isNewDepositor are not set here
            // and keep their defaults until the caller fills them.
            levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
            isClientDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor();

            var bundleParams = MonoSingleton<AssetBundlesLoader>.Instance.ServerBundlesStorage.Bundles["settings"];
            var bundleVersion = bundleParams.version;
            var majorBundleVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
            fullBundleVer = string.Format("{0}.{1}", majorBundleVersion, bundleVersion);
            var segments = MonoSingleton<GameController>.Instance.SpecialOffers._segments;
            foreach (var segment in segments)
            {
                if (segment.Value.IsActive())
                {
                    this.segments.Add(int.Parse(segment.Value.Id));
                }
            }
        }
    }
}
