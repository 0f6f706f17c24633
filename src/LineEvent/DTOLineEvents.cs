/*
 * Declares show-up and progress records for a line; each constructor reads only the current level
 * and depositor flag, and lineId, timeToEnd and the other fields come from the caller.
 */
namespace LineEvent
{
    using Assets.Scripts.Core;

    public class DTOLineShowUp
    {
        public bool isAuto;
        public int timeToEnd;
        public string lineId;

        //params
        public int levelId;
        public bool isClientDepositor;

        public DTOLineShowUp()
        {
            // isAuto stays false unless the caller sets it.
            levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
            isClientDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor();
        }
    }

    public class DTOLineProgress
    {
        public int timeToEnd;
        public string lineId;
        public int progress;

        //params
        public int levelId;
        public bool isClientDepositor;

        public DTOLineProgress()
        {
            levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
            isClientDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor();
        }
    }
}
