/*
 * Builds the payload for a bank purchase event. The constructor fills the context fields from live
 * game state and leaves purchase-specific fields, such as name, price and result, at their
 * defaults. It records the top-priority timed special offer available in the game, the current
 * level, the depositor flag, the combined bundle version and the ids of active offer segments.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using BackOfficeSDK;
using Match3Engine;
namespace Bank
{
    public class DTOBankPurchase
    {
        public string purchaseName;
        public float price;
        public List<int> segments = new List<int>();
        public string isAuto;
        public bool isFullBank;
        public string triggerSourceId;
        public string triggerId;
        public string result;
        public bool isNewDepositor;
        public int timeToEnd;
        public bool specialOfferAvailable;
        public int levelId;
        public bool isClientDepositor;
        public string fullBundleVer;

        public DTOBankPurchase()
        {
            var specialOffer = MonoSingleton<GameController>.Instance.SpecialOffers.
                GetOfferWithHighestPriority(SpecialOfferLocation.Game, x => x.IsTimedOffer() &&
                                                                            x.IsAvailableOnLocation( SpecialOfferLocation.Game ) );
            specialOfferAvailable = specialOffer != null;
            // Set to -1 when no timed offer qualifies; otherwise it holds that offer's remaining
            // seconds.
            timeToEnd = specialOfferAvailable ? specialOffer.GetSecondsLeft() : -1;
            levelId = MonoSingleton<GameController>.Instance.GetMatch3Level(string.Empty);
            isClientDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor();
            
            var bundles = MonoSingleton<AssetBundlesLoader>.Instance.ServerBundlesStorage.Bundles;
            var settingsBundle = bundles["settings"];
        
            var serverBundleVersion = settingsBundle.version;
            var clientMajorVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
            fullBundleVer = string.Format("{0}.{1}", clientMajorVersion,serverBundleVersion);
            
            var offerSegments = MonoSingleton<GameController>.Instance.SpecialOffers._segments;
            
            foreach (var offerSegment in offerSegments)
            {
                if (offerSegment.Value.IsActive())
                {
                    // Segment ids are strings parsed here, so a non-numeric id makes int.Parse
                    // throw FormatException.
                    segments.Add(int.Parse(offerSegment.Value.Id)); 
                }
            }
        }
    }
    
}
