/*
 * Scene asset describing one loadable scene: its name, bundle ranges and names, and asset-bundle
 * references for quests, waypoints and buildings. These are read through virtual properties that
 * subclasses can override. ChangeScene schedules the bundle update, flags the scene change on
 * ActionManager, soft-resets the game, loads the scene and subscribes OnSceneChanged. That handler
 * clears the flag and unsubscribes itself, so each ChangeScene handles only the next scene-change
 * event.
 */
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using BuildingSettingsSpace;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

[CreateAssetMenu(menuName = "Scriptable Objects/SceneSettings")]
public class SceneSettings : ScriptableObject
{
    public bool defaultScene;
    public string sceneName;

    [Header("Bundles")]
    [Space]
    public Vector2Int locationsRange;
    [Tooltip("Shoul be Ascending")]
    public string[] chapters;
    [AssetBundle("")]
    public string[] bundles;

    public virtual QuestsDatabase QuestsDatabase
    {
        get { return questsDatabase.GetSource(); }
    }

    public virtual WaypointsArraySO Waypoints
    {
        get { return waypoints.GetSource(); }
    }

    public virtual BuildingsSettings BuildingsSettings
    {
        get { return buildingsSettings.GetSource(); }
    }

    [Header("Settings")] [SerializeField] protected AssetBundleQuestsDatabase questsDatabase;
    [SerializeField] protected AssetBundleWaypointsArraySO waypoints;
    [SerializeField] protected AssetBundleBuildingsSettings buildingsSettings;
    [SerializeField] public AssetBundleObject actionsFolder;

    public virtual void ChangeScene()
    {
        var sceneShutter = SceneLoader.Instance.SceneLoadingScreen;
        if ( sceneShutter != null )
        {
            // With a loading screen, UpdateBundles waits until IsWindowCompletelyOpen returns
            // true; without one it runs immediately.
            InvokeHelper.Invoke( SceneLoader.Instance.UpdateBundles,
                                 new WaitUntil( sceneShutter.IsWindowCompletelyOpen ) );
        }
        else
        {
            SceneLoader.Instance.UpdateBundles();
        }

        ActionManager.Instance.SceneChanging( true );

        GameController.Instance.SoftReset();

        LoadScene();

        SceneLoader.Instance.OnSceneChanged += OnSceneChanged;
    }

    protected virtual void LoadScene()
    {
        // Single mode closes all other loaded scenes; subclasses can override this to load
        // differently.
        SceneLoader.Instance.Load( sceneName, LoadSceneMode.Single );
    }

    public virtual bool Available()
    {
        return true;
    }

    [ContextMenu("LoadScene")]
    protected void LoadSceneContextMenu()
    {
        SceneLoader.Instance.ChangeMainScene( sceneName );
    }

    /// <summary>
    /// Validation for the LoadScene menu item, which is enabled only while a SceneLoader instance
    /// exists.
    /// </summary>
    [ContextMenu("LoadScene", true)]
    protected static bool LoadSceneContextMenuValidateFunction()
    {
        return SceneLoader.HasInstance;
    }

    protected virtual void OnSceneChanged(string arg1, string arg2)
    {
        ActionManager.Instance.SceneChanging(false);
        SceneLoader.Instance.OnSceneChanged -= OnSceneChanged;
    }

    /// <summary>
    /// These non-generic subclasses give each AssetBundleObject&lt;T&gt; a concrete type for the
    /// serialized fields above.
    /// </summary>
    [System.Serializable]
    protected class AssetBundleQuestsDatabase : AssetBundleObject<QuestsDatabase>
    {
    }

    [System.Serializable]
    protected class AssetBundleWaypointsArraySO : AssetBundleObject<WaypointsArraySO>
    {
    }

    [System.Serializable]
    protected class AssetBundleBuildingsSettings : AssetBundleObject<BuildingsSettings>
    {
    }
}
