namespace Match3Engine
{
    /// <summary>
    /// Added to a level's task logics when LiveTune measures match-3 play: a performance snapshot
    /// named "Match3" runs from the start of the level until the session ends or the player quits.
    /// </summary>
    public class LiveTuneMatch3TaskLogic : CoreTaskLogic
    {
        public const string SNAPSHOT_NAME = "Match3";

        private bool _running;

        public override void StartLevel()
        {
            base.StartLevel();
            LiveTuneController.StartSnapshot(SNAPSHOT_NAME);
            _running = true;
        }

        public override void QuitLevel()
        {
            base.QuitLevel();
            EndSnapshot();
        }

        public override void EndSession()
        {
            base.EndSession();
            EndSnapshot();
        }

        private void EndSnapshot()
        {
            if (_running)
            {
                _running = false;
                LiveTuneController.EndSnapshot();
            }
        }
    }
}
