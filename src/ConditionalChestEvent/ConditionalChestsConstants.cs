/*
 * Holds the localization key for the conditional chest's description text.
 */
namespace ConditionalChestEvent
{
    public class ConditionalChestsConstants
    {
        public const string CONDITIONAL_CHEST_LABEL = "CompleteLevels.text";
    }
}
