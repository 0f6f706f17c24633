/*
 * Loads a bundle, then its scene additively, and calls the supplied callback when done. Do must
 * run more than once: the first call only requests the bundle. A later call, once it is loaded,
 * starts the scene load, or schedules completion through InvokeHelper if the scene is already
 * open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadAdditionalSceneTask : LoadInitialBundleTask
{
	private System.Action m_Callback;
	public LoadAdditionalSceneTask(string bundleName, System.Action onCompleteLoadCallback) : base(bundleName)
    {
        m_Callback = onCompleteLoadCallback;
    }

    public override void DoPostAction()
    {		
		base.DoPostAction();	
	}

    public override void Do()
    {
        if (MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(BundleName))
        {
			string scenePath = MonoSingleton<AssetBundlesLoader>.Instance.GetSceneFromBundle(BundleName);
			if (!SceneManager.GetSceneByName(scenePath).isLoaded)
			{
				InvokeHelper.Invoke(() => CompleteLoading(), SceneManager.LoadSceneAsync(scenePath, LoadSceneMode.Additive));
			}
			else
			{
				InvokeHelper.Invoke(() => CompleteLoading(), 1f, false);
			}
        }
        else
        {
            MonoSingleton<AssetBundlesLoader>.Instance.LoadAssetBundle(BundleName);
		}
	}

	/// <summary>
	/// Marks the task complete and fires the callback, which must not be null.
	/// </summary>
	protected void CompleteLoading()
	{
		IsCompleted = true;
		m_Callback.Invoke();
	}
}
