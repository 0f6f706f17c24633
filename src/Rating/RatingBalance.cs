/*
 * Fixed rating rewards per action type, each paired with an action id string, plus a rebuild of
 * the rating total from finished quests.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Quests;

namespace Rating
{
    public class RatingBalance
    {
        public static string QUEST_ACTION_ID = "Quest";
        public static int QUEST_REWARD = 50;

        public static string BUSINESS_ACTION_ID = "Business";
        public static int BUSINESS_REWARD = 25;

        public static string CUSTOMIZATION_ACTION_ID = "Customization";
        public static int CUSTOMIZATION_REWARD = 5;

        public static string TRAINING_ACTION_ID = "Training";
        public static int TRAINING_REWARD = 10;

        public static string REPAIR_ACTION_ID = "RepairProgress";

        /// <summary>
        /// Sums PriceStars over every quest in AllQuests that is Complete with PriceType NONE, then
        /// pays QUEST_REWARD per star; quests worth 1, 2 and 2 stars give 5 × 50 = 250. QuestSystem
        /// must be initialized first, because AllQuests is null before that.
        /// </summary>
        public static int RepairProgressScore()
        {
            int stars = 0;

            foreach (Quest quest in QuestSystem.Instance.AllQuests.Values)
            {
                if (quest.PriceType == PriceType.NONE && quest.Status == Quest.State.Complete)
                {
                    stars += quest.PriceStars;
                }
            }

            return QUEST_REWARD * stars;
        }
    }
}
