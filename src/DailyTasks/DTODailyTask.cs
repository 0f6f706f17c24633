/*
 * Declares start and end records for a daily task. Both constructors read the same shared values
 * (current level, bundle version string and depositor flag) and leave the task fields for the
 * caller. The end record adds completion and progress alongside maxProgress.
 */
namespace DailyTasks
{
    using Assets.Scripts.Core;
    using Debug = UnityEngine.Debug;

    public class DTODailyTaskStart
    {
        public string fullBundleVer;
        public string taskId;
        public int levelId;
        public int complexity;
        public bool isDepositor;
        public int maxProgress;

        public DTODailyTaskStart()
        {
            // taskId, complexity and maxProgress are set by the caller after construction.
            levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
            var bundleParams = MonoSingleton<AssetBundlesLoader>.Instance.ServerBundlesStorage.Bundles["settings"];
            var bundleVersion = bundleParams.version;
            var majorBundleVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
            // Major version then settings bundle version, for example "2.40" from 2 and 40.
            fullBundleVer = string.Format("{0}.{1}", majorBundleVersion, bundleVersion);
            isDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor();
        }
    }

    public class DTODailyTaskEnd
    {
        public string fullBundleVer;
        public string taskId;
        public int levelId;
        public int complexity;
        public bool isDepositor;
        public bool isCompleted;
        public int maxProgress;
        public int progress;

        public DTODailyTaskEnd()
        {
            // taskId, complexity, maxProgress, progress and isCompleted are set by the caller;
            // progress and maxProgress start at 0.
            levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
            var bundleParams = MonoSingleton<AssetBundlesLoader>.Instance.ServerBundlesStorage.Bundles["settings"];
            var bundleVersion = bundleParams.version;
            var majorBundleVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
            fullBundleVer = string.Format("{0}.{1}", majorBundleVersion, bundleVersion);
            isDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor();
        }
    }
}
