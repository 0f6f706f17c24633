using Match3Engine;

namespace FacebookTracker
{
    /// <summary>
    /// Facebook level sum event.
    /// </summary>
    public class FacebookSumLevelEvent : FacebookEvent
    {
        /// <summary>
        /// Level conditions.
        /// </summary>
        public LevelSumCondition levelCondition;

        /// <summary>
        /// Check event is reday to sent.
        /// </summary>
        public override bool IsReady()
        {
            // Uses LevelLoadController's current type and key, not Match3AnalyiticsController.
            return levelCondition.IsReady(LevelLoadController.Match3Type, LevelLoadController.LevelKey);
        }
    }
}
