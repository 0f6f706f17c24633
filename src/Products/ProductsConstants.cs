/*
 * Shared string keys for the product system: the reward prefab folder name that product sources
 * use for fallback UI lookups, and keys that identify product packs.
 */
namespace Products
{
	public class ProductsConstants
	{
		#region Constants
		public const string PRODUCTS_PACK_STORAGE = "ProductsPackStorage";
		// Rewards path
		public const string PRODUCTS_REWARD_PREFABS_PATH = "RewardPrefabs";
		// Packs Keys
		public const string PACK_FACEBOOK = "FacebookGifts";
		public const string PACK_ADS = "AdsGifts";
		public const string PACK_UNSUPPORTED_ADS = "AdsUnsupportedGifts";
		/// <summary>
		/// Keys with placeholders are format templates: string.Format with 3 turns this one into
		/// MissingFor3DaysGifts.
		/// </summary>
		public const string PACK_MISSING_FOR_N_DAYS = "MissingFor{0}DaysGifts";
		public const string PACK_DAY_N_COMPLETE = "{0}Day{1}Reward";
		public const string PACK_CHAPTER_N_COMPLETE = "{0}Reward";
		public const string PACK_DAILY_BONUS = "DailyBonus{0}";
		public const string PACK_OUT_OF_MOVES = "OutOfMovesProducts";
		public const string PACK_OUT_OF_MOVES_FREE = "OutOfMovesFreeProducts";
		public const string PACK_LIZZARD_RUN_AWAY = "LizzardsRunAwayProducts";
		#endregion
	}
}
