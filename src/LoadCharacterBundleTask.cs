/*
 * Adds a task for each characters_<chapter> bundle found on the server. It goes through
 * Constants.CHAPTERS in order, up to and including the current chapter from cached user progress;
 * bundles missing from the server are skipped, but the walk continues.
 */
using System.Collections.Generic;

public class LoadCharacterBundleTask : LoadInitialBundleTask
{
    public LoadCharacterBundleTask(string bundleName) : base(bundleName)
    {
    }

    public static void CreateCharacterTasks(Dictionary<string, BaseBundleAssetTask> tasks)
    {

        string chapter = GlobalStorageController.Instance.LocalStorage.CachedUserProgress.questData.currentChapter;
        for (int i = 0; i < Constants.CHAPTERS.Length; ++i)
        {

            string bundleName = $"characters_{Constants.CHAPTERS[i]}";
            if (MonoSingleton<AssetBundlesLoader>.Instance.IsServerContainsBundle(bundleName))
            {
                LoadCharacterBundleTask task = new LoadCharacterBundleTask(bundleName);
                tasks.Add(bundleName, task);
            }

            if (Constants.CHAPTERS[i].Equals(chapter))
            {
                break;
            }

        }
    }
}
