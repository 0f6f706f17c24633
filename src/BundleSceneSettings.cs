/*
 * A SceneSettings variant whose scene can live in an asset bundle. Before the base loader runs, it
 * checks whether the scene is already known to SceneManager or its bundle is loaded. If neither is
 * true, it asks SceneLoader to load the bundle and runs the base load from the completion
 * callback.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BundleSceneSettings : SceneSettings
{
    [Header("BundleScene")]
    public AssetBundleScene sceneAsset;

    protected override void LoadScene()
    {
        Scene targetScene = SceneManager.GetSceneByName(sceneName);
        if (!Available())
        {
            // The base load is deferred until the bundle has been loaded, because it needs the
            // scene to be available.
            MonoSingleton<SceneLoader>.Instance.LoadSceneBundle(() => base.LoadScene());
        }
        else
        {
            base.LoadScene();
        }
    }

    public override bool Available()
    {
        // GetSceneByName gives a scene with no name when nothing matches, and the null-conditional
        // treats that as not loaded.
        if (SceneManager.GetSceneByName(sceneName).name?.Length > 0)
        {
            return true;
        }

        return MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(sceneAsset.bundle);
    }

    protected override void OnSceneChanged(string arg1, string arg2)
    {
        base.OnSceneChanged(arg1, arg2);
    }
}
