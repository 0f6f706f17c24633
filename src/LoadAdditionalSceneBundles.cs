/*
 * For every bundle in the scene loader's main scene settings, adds a task to a shared dictionary
 * keyed by bundle name. Load tasks are added only for bundles the server reports it holds, and
 * unload tasks for every listed bundle.
 */
using System.Collections.Generic;

public class LoadAdditionalSceneBundles {
    public static void CreateTasks(ref Dictionary<string, BaseBundleAssetTask> tasksDict) {
        foreach (var bundle in MonoSingleton<SceneLoader>.Instance.MainSceneSettings.bundles) {
            // An entry already present for this bundle is kept, so Add never throws on a duplicate
            // key.
            if (!tasksDict.ContainsKey(bundle)) {
                if (MonoSingleton<AssetBundlesLoader>.Instance.IsServerContainsBundle(bundle)) {
                    tasksDict.Add(bundle, new LoadInitialBundleTask(bundle));
                }
            }
        }
    }

    public static void CreateUnloadTasks(ref Dictionary<string, BaseBundleAssetTask> tasksDict) {
        foreach (var bundle in MonoSingleton<SceneLoader>.Instance.MainSceneSettings.bundles) {
            if (!tasksDict.ContainsKey(bundle)) {
                tasksDict.Add(bundle, new UnloadBundleTask(bundle));
            }
        }
    }
}
