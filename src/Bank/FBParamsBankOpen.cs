/*
 * Holds the payloads for opening the bank and for its "more" view. Both constructors collect the
 * same context: whether a timed special offer is available in the game and its seconds left, the
 * match-3 level, depositor status, the combined bundle version and the ids of active offer
 * segments. DTOBankOpen also carries a list of shown offers, which starts empty. The trigger and
 * auto fields in both stay at their defaults.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Bank;
namespace Bank
{
    public class DTOBankOpen
    {
        public List<string> offersShowed = new List<string>();
        public string isAuto;
        public string triggerSourceId;
        public string triggerId;
        public List<int> segments = new List<int>();
        public int timeToEnd;
        public bool specialOfferAvailable;
        public int levelId;
        public bool isClientDepositor;
        public string fullBundleVer;

        public DTOBankOpen()
        {
            // An offer qualifies only if it is timed and available at the Game location; the null
            // check below covers the case where none does.
            var specialOffer = MonoSingleton<GameController>.Instance.SpecialOffers.
                GetOfferWithHighestPriority(SpecialOfferLocation.Game, x => x.IsTimedOffer() && 
                                                                            x.IsAvailableOnLocation( SpecialOfferLocation.Game ) );
            specialOfferAvailable = specialOffer != null;
            // -1 marks that no offer qualifies.
            timeToEnd = specialOfferAvailable ? specialOffer.GetSecondsLeft() : -1;
            levelId = MonoSingleton<GameController>.Instance.GetMatch3Level(string.Empty);
            isClientDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor();
            
            var bundles = MonoSingleton<AssetBundlesLoader>.Instance.ServerBundlesStorage.Bundles;
            var settingsBundle = bundles["settings"];
        
            var serverBundleVersion = settingsBundle.version;
            var clientMajorVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
            // Client major version, a dot, then the server settings-bundle version; major 2 with
            // server version 7 gives "2.7".
            fullBundleVer = string.Format("{0}.{1}", clientMajorVersion,serverBundleVersion);
            
            var offerSegments = MonoSingleton<GameController>.Instance.SpecialOffers._segments;
            
            // Only active segments are listed, in the enumeration order of _segments; each id must
            // parse as an int or int.Parse throws.
            foreach (var offerSegment in offerSegments)
            {
                if (offerSegment.Value.IsActive())
                {
                    segments.Add(int.Parse(offerSegment.Value.Id)); 
                }
            }
        }

      
    }

    /// <summary>
    /// Same context as DTOBankOpen, without the list of shown offers.
    /// </summary>
    public class DTOBankOpenMore
    {
        public string isAuto;
        public string triggerSourceId;
        public string triggerId;
        public List<int> segments = new List<int>();
        public int timeToEnd;
        public bool specialOfferAvailable;
        public int levelId;
        public bool isClientDepositor;
        public string fullBundleVer;

        public DTOBankOpenMore()
        {
            // Uses the same offer filter as DTOBankOpen, so both events report the same offer
            // state.
            var specialOffer = MonoSingleton<GameController>.Instance.SpecialOffers.
                GetOfferWithHighestPriority(SpecialOfferLocation.Game, x => x.IsTimedOffer() &&
                                                                            x.IsAvailableOnLocation( SpecialOfferLocation.Game ) );
            specialOfferAvailable = specialOffer != null;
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
                    segments.Add(int.Parse(offerSegment.Value.Id)); 
                }
            }
        }
    }
   
}
