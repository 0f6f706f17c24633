using Match3Engine;

namespace AppsFlyerTracker
{
    /// <summary>
    /// Appsflyer level sum event.
    /// </summary>
    public class AppsFlyerSumLevelEvent : AppsFlyerEvent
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
            // Uses LevelLoadController's current type and key, not Match3AnalyiticsController as
            // the level event does.
            return levelCondition.IsReady(LevelLoadController.Match3Type, LevelLoadController.LevelKey);
        }
    }
}
