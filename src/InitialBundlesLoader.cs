using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the asset bundles the game needs before it can start, and again when the main scene or
/// chapter changes. Work is a dictionary of bundle tasks keyed by bundle name; a round polls each
/// task's Do every frame until it is completed, then runs its DoPostAction once. The coroutine runs
/// on the AssetBundlesLoader, which outlives scene changes.
/// OnLoaded is one-shot: it fires when a LoadInitialBundles or UpdateBundles round ends and then
/// forgets its listeners, so GameController subscribes OnStart once and OnStartAfterReset after
/// each soft reset. A round that ends with nobody listening is handed to the next listener.
/// </summary>
public class InitialBundlesLoader
{
    private const string UI_BUNDLE = "ui_main";
    private const string SETTINGS_BUNDLE = "settings";
    private const string CHAPTER_CHARACTERS_BUNDLE_FORMAT = "characters_{0}";

    /// <summary>
    /// Bundles read by name on the map and in the match-3 scene without a load of their own.
    /// </summary>
    private static readonly string[] COMMON_BUNDLES =
    {
        "settings_levels", "settings_fue", "settings_ab", "commonresources", "uibundle", "characters", "audio", "promo"
    };

    protected Dictionary<string, BaseBundleAssetTask> _tasksDict = new Dictionary<string, BaseBundleAssetTask>();

    /// <summary>
    /// Every task of the running round, finished ones included, for progress and size.
    /// </summary>
    private readonly List<BaseBundleAssetTask> _roundTasks = new List<BaseBundleAssetTask>();

    private Action _roundCompleted;
    private bool _notifyOnRoundEnd;
    private bool _loading;

    private Action _onLoaded;
    private bool _loadedNotDelivered;
    private bool _waitForMainScene;

    public event Action OnLoaded
    {
        add
        {
            if (_loadedNotDelivered && !_loading)
            {
                _loadedNotDelivered = false;
                value();
            }
            else
            {
                _onLoaded += value;
            }
        }
        remove
        {
            _onLoaded -= value;
        }
    }

    public bool InLoadingBundles()
    {
        return _loading;
    }

    /// <summary>
    /// onStartLoad is called as soon as the round starts (the splash screen goes on to the main
    /// scene from it); onLoaded when every bundle of the round has been loaded.
    /// </summary>
    public void LoadInitialBundles(Action onStartLoad, Action onLoaded)
    {
        // Asked again once the main scene is in (the bundle list again, from the lost-connection
        // popup), it loads the bundles only and does not start the main scene a second time.
        if (SceneManager.GetSceneByName(MonoSingleton<SceneLoader>.Instance.MainSceneSettings.sceneName).isLoaded)
        {
            onStartLoad = null;
        }

        _waitForMainScene = true;
        CreateTasks();
        StartRound(onStartLoad, onLoaded, true);
    }

    /// <summary>
    /// Loads the bundles the current main scene needs (its own bundles and its chapters'), after
    /// any unload tasks queued by CreateUnloadSceneTasks.
    /// </summary>
    public void UpdateBundles(Action onStartLoad, Action onLoaded)
    {
        Dictionary<string, BaseBundleAssetTask> tasks = new Dictionary<string, BaseBundleAssetTask>();
        AddSceneTasks(tasks);
        MergeTasks(tasks);
        StartRound(onStartLoad, onLoaded, true);
    }

    /// <summary>
    /// Loads the bundle that holds the main scene itself (a BundleSceneSettings scene); other
    /// scenes are built in and complete at once.
    /// </summary>
    public void LoadSceneBundle(Action onStartLoad, Action onLoaded)
    {
        BundleSceneSettings settings = MonoSingleton<SceneLoader>.Instance.MainSceneSettings as BundleSceneSettings;
        if (settings != null && settings.sceneAsset != null && !string.IsNullOrEmpty(settings.sceneAsset.bundle))
        {
            Dictionary<string, BaseBundleAssetTask> tasks = new Dictionary<string, BaseBundleAssetTask>();
            AddIfOnServer(tasks, new LoadInitialBundleTask(settings.sceneAsset.bundle));
            MergeTasks(tasks);
        }

        StartRound(onStartLoad, onLoaded, false);
    }

    /// <summary>
    /// Queues unloading of the current main scene's bundles; they go with the next round.
    /// </summary>
    public void CreateUnloadSceneTasks()
    {
        LoadAdditionalSceneBundles.CreateUnloadTasks(ref _tasksDict);
    }

    /// <summary>
    /// 0..1 over the bundles of the running round; 1 when there is nothing to load.
    /// </summary>
    public float GetProgressValue()
    {
        if (_roundTasks.Count == 0)
        {
            return 1f;
        }

        AssetBundlesLoader loader = MonoSingleton<AssetBundlesLoader>.Instance;
        float sum = 0f;
        foreach (BaseBundleAssetTask task in _roundTasks)
        {
            sum += task.IsCompleted ? 1f : loader.GetBundleLoadingProgress(task.BundleName);
        }

        return sum / _roundTasks.Count;
    }

    /// <summary>
    /// The size of the bundles of the running round that have to be downloaded.
    /// </summary>
    public int GetBundlesTotalSize()
    {
        AssetBundlesLoader loader = MonoSingleton<AssetBundlesLoader>.Instance;
        int size = 0;
        foreach (BaseBundleAssetTask task in _roundTasks)
        {
            if (loader.IsServerContainsBundle(task.BundleName) && task.IsNeedToDownload())
            {
                size += task.GetBundleSize();
            }
        }

        return size;
    }

    /// <summary>
    /// The start set: the UI and settings bundles, the language sheets, the common bundles, the
    /// opening cut-scene for a new player and everything the main scene needs.
    /// </summary>
    protected virtual void CreateTasks()
    {
        Dictionary<string, BaseBundleAssetTask> tasks = new Dictionary<string, BaseBundleAssetTask>();

        AddIfOnServer(tasks, new LoadSettingsBundleTask(SETTINGS_BUNDLE));
        AddIfOnServer(tasks, new LoadUIBundleTask(UI_BUNDLE));

        Dictionary<string, BaseBundleAssetTask> languageTasks = new Dictionary<string, BaseBundleAssetTask>();
        LoadLanguagesTask.CreateLanguagesTasks(languageTasks);
        foreach (BaseBundleAssetTask task in languageTasks.Values)
        {
            AddIfOnServer(tasks, task);
        }

        foreach (string bundle in COMMON_BUNDLES)
        {
            AddIfOnServer(tasks, new LoadInitialBundleTask(bundle));
        }

        Dictionary<string, BaseBundleAssetTask> cutsceneTasks = new Dictionary<string, BaseBundleAssetTask>();
        LoadStartCutsceneTask.CreateTask(cutsceneTasks);
        foreach (BaseBundleAssetTask task in cutsceneTasks.Values)
        {
            AddIfOnServer(tasks, task);
        }

        AddSceneTasks(tasks);
        MergeTasks(tasks);
    }

    private void AddSceneTasks(Dictionary<string, BaseBundleAssetTask> tasks)
    {
        SceneSettings settings = MonoSingleton<SceneLoader>.Instance.MainSceneSettings;

        LoadAdditionalSceneBundles.CreateTasks(ref tasks);

        if (settings.chapters != null)
        {
            Dictionary<string, BaseBundleAssetTask> chapterTasks = new Dictionary<string, BaseBundleAssetTask>();
            LoadChapterAssetsBundleTask.CreateCharacterTasks(CHAPTER_CHARACTERS_BUNDLE_FORMAT, chapterTasks);
            foreach (BaseBundleAssetTask task in chapterTasks.Values)
            {
                AddIfOnServer(tasks, task);
            }
        }

        if (settings.actionsFolder != null && !string.IsNullOrEmpty(settings.actionsFolder.bundleName))
        {
            AddIfOnServer(tasks, new LoadInitialBundleTask(settings.actionsFolder.bundleName));
        }
    }

    /// <summary>
    /// A bundle the server list does not know can't be loaded; it is left out with a log line.
    /// </summary>
    private static void AddIfOnServer(Dictionary<string, BaseBundleAssetTask> tasks, BaseBundleAssetTask task)
    {
        if (tasks.ContainsKey(task.BundleName))
        {
            return;
        }

        if (!MonoSingleton<AssetBundlesLoader>.Instance.IsServerContainsBundle(task.BundleName))
        {
            Debug.LogFormat("Bundle {0} is not in the bundle list", task.BundleName);
            return;
        }

        tasks.Add(task.BundleName, task);
    }

    /// <summary>
    /// Tasks already queued under a name keep their place.
    /// </summary>
    private void MergeTasks(Dictionary<string, BaseBundleAssetTask> tasks)
    {
        foreach (KeyValuePair<string, BaseBundleAssetTask> pair in tasks)
        {
            if (!_tasksDict.ContainsKey(pair.Key))
            {
                _tasksDict.Add(pair.Key, pair.Value);
            }
        }
    }

    /// <summary>
    /// A call made while a round runs joins it: its tasks are already in the dictionary and its
    /// callback runs when the joined round ends.
    /// </summary>
    private void StartRound(Action onStartLoad, Action onLoaded, bool notify)
    {
        _roundCompleted += onLoaded;
        _notifyOnRoundEnd |= notify;
        _loadedNotDelivered = false;

        bool running = _loading;
        _loading = true;

        foreach (BaseBundleAssetTask task in _tasksDict.Values)
        {
            if (!_roundTasks.Contains(task))
            {
                _roundTasks.Add(task);
            }
        }

        EventHelper.SafeCall(onStartLoad);

        if (!running)
        {
            MonoSingleton<AssetBundlesLoader>.Instance.StartCoroutine(RunTasks());
        }
    }

    private IEnumerator RunTasks()
    {
        List<string> done = new List<string>();
        while (_tasksDict.Count > 0)
        {
            foreach (KeyValuePair<string, BaseBundleAssetTask> pair in _tasksDict)
            {
                if (!pair.Value.IsCompleted)
                {
                    pair.Value.Do();
                }

                if (pair.Value.IsCompleted)
                {
                    done.Add(pair.Key);
                }
            }

            foreach (string bundleName in done)
            {
                BaseBundleAssetTask task = _tasksDict[bundleName];
                _tasksDict.Remove(bundleName);
                task.DoPostAction();
            }

            done.Clear();

            if (_tasksDict.Count > 0)
            {
                yield return null;
            }
        }

        // The start round's listener (GameController.OnStart) sets up the map, so the round ends
        // only once the main scene that its start began loading (ContinueStartGame) is in.
        while (_waitForMainScene && !SceneManager.GetSceneByName(MonoSingleton<SceneLoader>.Instance.MainSceneSettings.sceneName).isLoaded)
        {
            yield return null;
        }

        _waitForMainScene = false;
        FinishRound();
    }

    private void FinishRound()
    {
        Action completed = _roundCompleted;
        bool notify = _notifyOnRoundEnd;
        _roundCompleted = null;
        _notifyOnRoundEnd = false;
        _roundTasks.Clear();
        _loading = false;

        EventHelper.SafeCall(completed);

        if (notify)
        {
            Action listeners = _onLoaded;
            _onLoaded = null;
            if (listeners != null)
            {
                listeners();
            }
            else
            {
                _loadedNotDelivered = true;
            }
        }
    }
}
