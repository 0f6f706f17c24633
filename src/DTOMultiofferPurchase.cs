/// <summary>
/// Describes a purchase within a combined offer by walking every pack of the mini pack's parent.
/// Each pack's purchase name goes into offersShowed, and sold-out packs are flagged in
/// offersPurchased and counted in progress. Level and bundle version string are read at the end;
/// price, purchaseName, timeToEnd, isAuto and isNewDepositor are left for the caller.
/// </summary>
public class DTOMultiofferPurchase
{
    public string purchaseName;
    public float price;
    public readonly string[] offersShowed;
    public readonly int[] offersPurchased;
    public int timeToEnd;
    public bool isAuto;
    public readonly int progress;
    public bool isNewDepositor;

    public readonly int levelId;
    public readonly string fullBundleVer;

    public DTOMultiofferPurchase(IOfferMiniPack miniPack)
    {
        // With a null mini pack, or a parent that is not combined, both arrays stay null and
        // progress stays 0.
        if (miniPack != null)
        {
            var isCombinedSpecialOffer = miniPack.ParrentOffer as ICombinedSpecialOffer;
            if (isCombinedSpecialOffer != null)
            {
                var specialOfferPacks = isCombinedSpecialOffer.Packs;
                var length = specialOfferPacks.Length;
                offersShowed = new string[length];
                offersPurchased = new int[length];
                // The arrays share indexes with Packs: with three packs where only the second is
                // sold out, offersPurchased is [0,1,0] and progress is 1. Sold-out packs still get
                // a name.
                for (var i = 0; i < length; i++)
                {
                    var specialOfferPack = specialOfferPacks[i];
                    var isSoldOut = specialOfferPack.IsSoldOut();
                    if (isSoldOut)
                    {
                        offersPurchased[i] = 1;
                        progress++;
                    }

                    offersShowed[i] = specialOfferPack.GetPurchaseName();
                }
            }
        }

        levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
        var bundleParams = MonoSingleton<AssetBundlesLoader>.Instance.ServerBundlesStorage.Bundles["settings"];
        var bundleVersion = bundleParams.version;
        var majorBundleVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        fullBundleVer = string.Format("{0}.{1}", majorBundleVersion, bundleVersion);
    }
}
