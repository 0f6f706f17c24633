/*
 * Holds three string constants: a sheet name and two keys for a ready and a not-ready state.
 */
namespace Business
{

	public class BusinessConstants
	{
        public const string SHEET_BUSINESS = "Business";
        public const string KEY_READY = "AdsBanner.Ready";
        public const string KEY_NOT_READY = "AdsBanner.NotReady";
    }
}
