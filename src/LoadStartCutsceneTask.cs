/*
 * Queues the start cutscene bundle only for new players. With no saves, or a Match3Level of 1 or
 * less, the task is added: level 1 adds it and level 2 skips it.
 */
using System.Collections.Generic;

public class LoadStartCutsceneTask : LoadInitialBundleTask
{
    private static readonly string CUTSCENE_BUNDLE_NAME = "cutscene_start";

    public LoadStartCutsceneTask(string bundleName) : base(bundleName)
    {
    }

    public static void CreateTask(Dictionary<string, BaseBundleAssetTask> tasks)
    {
        SaveUserData data = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
        bool hasSaves = data != null && data.progressData.Match3Level > 1;

        if (hasSaves)
        	return;

        tasks.Add(CUTSCENE_BUNDLE_NAME, new LoadStartCutsceneTask(CUTSCENE_BUNDLE_NAME));        
    }
}
