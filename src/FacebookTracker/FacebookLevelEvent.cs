namespace FacebookTracker
{
    /// <summary>
    /// Facebook level event.
    /// </summary>
    public class FacebookLevelEvent : FacebookEvent
    {
        /// <summary>
        /// Level.
        /// </summary>
        public LevelCondition level;

        /// <summary>
        /// Check event is reday to sent.
        /// </summary>
        public override bool IsReady()
        {
            // Matches against the level Match3AnalyiticsController last recorded, so it must be
            // updated before LevelComplete is dispatched.
            return level.IsEqual(
                Match3AnalyiticsController.Instance.match3Type,
                Match3AnalyiticsController.Instance.match3Key,
                Match3AnalyiticsController.Instance.levelId);
        }
    }
}
