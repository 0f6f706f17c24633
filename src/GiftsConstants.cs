/*
 * Format strings name gift packs; the ones with {0} and {1} placeholders are meant to be filled by
 * string.Format, for example with a day or chapter value.
 */
using UnityEngine;

public static class GiftsConstants
{
    public const string PACK_ALL_GIFTS_PACKS = "AllGiftsPacks";

    public const string PACK_FACEBOOK = "FacebookGifts";
    public const string PACK_ADS = "AdsGifts";
    public const string PACK_UNSUPPORTED_ADS = "AdsUnsupportedGifts";
    public const string PACK_MISSING_FOR_N_DAYS = "MissingFor{0}DaysGifts";
    public const string PACK_DAY_N_COMPLETE = "{0}Day{1}Reward";

    public const string PACK_CHAPTER_N_COMPLETE = "{0}Reward";
    public const string PACK_DAILY_BONUS = "DailyBonus{0}";
}
