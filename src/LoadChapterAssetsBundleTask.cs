/*
 * Builds chapter bundle tasks from a name pattern for chapters up to the player's current one. The
 * current chapter comes from local saves, or is the default chapter when there are no saves or the
 * saved value is empty.
 */
using System.Collections.Generic;

public class LoadChapterAssetsBundleTask : LoadInitialBundleTask
{
    public LoadChapterAssetsBundleTask(string bundleName) : base(bundleName)
    {
    }

    public static void CreateCharacterTasks(string bundleNamePrefix, Dictionary<string, BaseBundleAssetTask> tasks)
    {
        string chapter = string.Empty;
        SaveUserData data = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
        if (data != null)
        {
            chapter = data.questData.currentChapter;
        }
        if (string.IsNullOrEmpty(chapter))
        {
            chapter = Constants.DEFAULT_CHAPTER;
        }

        string[] chapterStrings = MonoSingleton<SceneLoader>.Instance.MainSceneSettings.chapters;
        // Walks chapters in configured order and stops after the current one, inclusive. With
        // chapters a, b, c, current chapter b and prefix chapter_{0}, it checks chapter_a and
        // chapter_b; if the current chapter is not in the list, every chapter is checked.
        for (int i = 0; i < chapterStrings.Length; ++i)
        {
            string bundleName = string.Format(bundleNamePrefix, chapterStrings[i]);
            if (MonoSingleton<AssetBundlesLoader>.Instance.IsServerContainsBundle(bundleName))
            {
                LoadChapterAssetsBundleTask task = new LoadChapterAssetsBundleTask(bundleName);
                // Dictionary.Add throws if the key already exists.
                tasks.Add(bundleName, task);
            }

            if(chapterStrings[i].Equals(chapter))
            {
                break;
            }

        }
    }
}
