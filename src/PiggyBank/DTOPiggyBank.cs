/*
 * Declares purchase and progress records for the piggy bank, which share the same constructor
 * steps. Each constructor first checks whether a timed special offer is available in the game
 * location, then reads the current level, depositor flag and bundle version string. The piggy bank
 * values themselves, such as price, progress, checkpoint and time left, are left for the caller.
 */
using Assets.Scripts.Core;

namespace PiggyBank
{
    public class DTOPiggyBankPurchase
    {
        public float price;
        public string type;
        public int progress;
        public int timeToEnd;
        public bool isAuto;
        public string result;
        public bool newDepositor;
        public bool specialOfferAvailable;

        // Params
        public int levelId;
        public bool isClientDepositor;
        public string fullBundleVer;

        public DTOPiggyBankPurchase()
        {
            // The filter keeps offers that are timed and available on the Game location, and the
            // highest-priority match is taken; only whether one exists is kept.
            var specialOffer = MonoSingleton<GameController>.Instance.SpecialOffers.GetOfferWithHighestPriority(SpecialOfferLocation.Game, x => x.IsTimedOffer() && x.IsAvailableOnLocation(SpecialOfferLocation.Game));
            // Same as specialOffer != null: true when any offer passed the filter.
            specialOfferAvailable = specialOffer == null ? false : true;
            levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
            isClientDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor();
            var bundleParams = MonoSingleton<AssetBundlesLoader>.Instance.ServerBundlesStorage.Bundles["settings"];
            var bundleVersion = bundleParams.version;
            var majorBundleVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
            // Major version then settings bundle version, such as "3.12".
            fullBundleVer = string.Format("{0}.{1}", majorBundleVersion, bundleVersion);
        }
    }

    public class DTOPiggyBankProgress
    {
        public string type;
        public int progress;
        public int checkpoint_1;
        public int max_coins;
        public bool isAvailable;
        public int timeToEnd;
        public bool specialOfferAvailable;

        // Params
        public int levelId;
        public bool isClientDepositor;
        public string fullBundleVer;

        public DTOPiggyBankProgress()
        {
            // Same lookup and filter as the purchase record, so both records report offer
            // availability the same way.
            var specialOffer = MonoSingleton<GameController>.Instance.SpecialOffers.GetOfferWithHighestPriority(SpecialOfferLocation.Game, x => x.IsTimedOffer() && x.IsAvailableOnLocation(SpecialOfferLocation.Game));
            specialOfferAvailable = specialOffer == null ? false : true;
            levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
            isClientDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor();
            var bundleParams = MonoSingleton<AssetBundlesLoader>.Instance.ServerBundlesStorage.Bundles["settings"];
            var bundleVersion = bundleParams.version;
            var majorBundleVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
            fullBundleVer = string.Format("{0}.{1}", majorBundleVersion, bundleVersion);
        }
    }
}
