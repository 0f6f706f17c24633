/*
 * Turns the bundle names found on the scene's location parts into one task per bundle. Each task's
 * kind depends on how the bundle's number compares with the target location. A single coroutine,
 * started on the loader singleton, steps all pending tasks once per frame. It runs each finished
 * task's post action and calls the collected onLoaded callbacks with true once the pending set is
 * empty. Calls made while a run is in progress only add tasks and callbacks to that run.
 * _roundTasks keeps every task of the run, for progress and size queries, until the run ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Loads the location bundles of the map and puts their sprites on the scene's renderers. The
/// location parts of the scene (LocationAssetManager.subParts) name a bundle each; a bundle named
/// "location_N" belongs to location N. Locations up to the current one are loaded and filled, the
/// next one is preloaded without waiting, later ones are left alone. Bundles without a number are
/// always loaded.
/// </summary>
public class LocationBundlesController
{
    private static readonly Regex LOCATION_INDEX_REGEX = new Regex("(\\d+)$");

    /// <summary>
    /// Pending tasks keyed by bundle name. Entries leave when their task completes, so a later load
    /// can create a fresh task for the same bundle.
    /// </summary>
    private readonly Dictionary<string, BaseLocationBundleAssetTask> _tasksDict = new Dictionary<string, BaseLocationBundleAssetTask>();
    /// <summary>
    /// Every task created in the current run, finished or not. It is cleared only when the run
    /// ends, so progress does not fall back as tasks finish.
    /// </summary>
    private readonly List<BaseLocationBundleAssetTask> _roundTasks = new List<BaseLocationBundleAssetTask>();

    private Action<bool> _onLoaded;
    /// <summary>
    /// True while RunTasks is running. It keeps a second coroutine from starting over the same
    /// dictionary.
    /// </summary>
    private bool _loading;

    /// <summary>
    /// locationIndex below 0 means the location of the current chapter. onStartLoad is called when
    /// the load starts, onLoaded(true) once every task has completed.
    /// </summary>
    public void LoadAssetsToScene(Action onStartLoad, Action<bool> onLoaded, int locationIndex = -1)
    {
        if (locationIndex < 0)
        {
            locationIndex = GetCurrentLocationIndex();
        }

        CreateTasks(locationIndex);
        // Callbacks pile up across calls and are all invoked once, together, when the run ends.
        _onLoaded += onLoaded;

        EventHelper.SafeCall(onStartLoad);

        if (!_loading)
        {
            _loading = true;
            MonoSingleton<AssetBundlesLoader>.Instance.StartCoroutine(RunTasks());
        }
    }

    public float GetProgressValue()
    {
        // With no tasks, for example before any load or after a run ends, progress counts as
        // complete.
        if (_roundTasks.Count == 0)
        {
            return 1f;
        }

        AssetBundlesLoader loader = MonoSingleton<AssetBundlesLoader>.Instance;
        float sum = 0f;
        foreach (BaseLocationBundleAssetTask task in _roundTasks)
        {
            // A finished task counts as 1, while the others use the loader's download fraction.
            // With two tasks, one done and one at 0.5, the result is (1 + 0.5) / 2 = 0.75.
            sum += task.IsCompleted ? 1f : loader.GetBundleLoadingProgress(task.BundleName);
        }

        return sum / _roundTasks.Count;
    }

    /// <summary>
    /// The progress as a whole percent, e.g. "46 %".
    /// </summary>
    public string GetProgressString()
    {
        return string.Format("{0:P0}", GetProgressValue());
    }

    public int GetBundlesTotalSize()
    {
        AssetBundlesLoader loader = MonoSingleton<AssetBundlesLoader>.Instance;
        int size = 0;
        foreach (BaseLocationBundleAssetTask task in _roundTasks)
        {
            // Only bundles the server lists and that still need downloading add to the total, so
            // cached bundles count as zero.
            if (loader.IsServerContainsBundle(task.BundleName) && task.IsNeedToDownload())
            {
                size += task.GetBundleSize();
            }
        }

        return size;
    }

    private static int GetCurrentLocationIndex()
    {
        if (Assets.Scripts.Quests.QuestSystem.HasInstance)
        {
            Assets.Scripts.Quests.Chapter chapter = Assets.Scripts.Quests.QuestSystem.Instance.GetCurrentChapter();
            if (chapter != null)
            {
                return chapter.LocationIndex;
            }
        }

        // Location 0 is used when there is no quest system or current chapter.
        return 0;
    }

    private void CreateTasks(int locationIndex)
    {
        LocationAssetManager manager = LocationAssetManager.Instance;
        if (manager == null || manager.subParts == null)
        {
            return;
        }

        AssetBundlesLoader loader = MonoSingleton<AssetBundlesLoader>.Instance;
        // Several location parts may name the same bundle. They are grouped so that each bundle
        // gets exactly one task carrying all its parts.
        Dictionary<string, List<LocationAssetPart.LocationPart>> partsByBundle = new Dictionary<string, List<LocationAssetPart.LocationPart>>();
        foreach (LocationAssetPart part in manager.subParts)
        {
            if (part == null)
            {
                continue;
            }

            foreach (LocationAssetPart.LocationPart locationPart in part.locationParts)
            {
                if (string.IsNullOrEmpty(locationPart.bundleName))
                {
                    continue;
                }

                List<LocationAssetPart.LocationPart> list;
                if (!partsByBundle.TryGetValue(locationPart.bundleName, out list))
                {
                    list = new List<LocationAssetPart.LocationPart>();
                    partsByBundle.Add(locationPart.bundleName, list);
                }

                list.Add(locationPart);
            }
        }

        foreach (KeyValuePair<string, List<LocationAssetPart.LocationPart>> pair in partsByBundle)
        {
            // A bundle that still has a pending task from an earlier call is skipped, so the two
            // loads share that task.
            if (_tasksDict.ContainsKey(pair.Key))
            {
                continue;
            }

            if (!loader.IsServerContainsBundle(pair.Key))
            {
                Debug.LogFormat("Location bundle {0} is not in the bundle list", pair.Key);
                continue;
            }

            int bundleLocation = GetBundleLocationIndex(pair.Key);
            BaseLocationBundleAssetTask task;
            // With current location 3, "location_2" and "location_3" get a loading task,
            // "location_4" gets a preload task, and "location_7" gets an empty task. A name
            // without a number gives int.MinValue, which always falls in the first branch.
            if (bundleLocation <= locationIndex)
            {
                task = new LoadLocationAssetsTask(pair.Key);
            }
            else if (bundleLocation == locationIndex + 1)
            {
                task = new PreloadLocationAssetTask(pair.Key);
            }
            else
            {
                task = new EmptyLocationAssetTask(pair.Key);
            }

            task.AddLocationAssets(pair.Value);
            _tasksDict.Add(pair.Key, task);
            _roundTasks.Add(task);
        }
    }

    /// <summary>
    /// The number at the end of the bundle name; a name without one belongs to every location.
    /// </summary>
    private static int GetBundleLocationIndex(string bundleName)
    {
        // The regex takes the trailing digits, so "location_12" gives 12. A digit run too long for
        // an int fails TryParse and is treated like a name without a number.
        Match match = LOCATION_INDEX_REGEX.Match(bundleName);
        int index;
        if (match.Success && int.TryParse(match.Groups[1].Value, out index))
        {
            return index;
        }

        return int.MinValue;
    }

    private IEnumerator RunTasks()
    {
        List<string> done = new List<string>();
        while (_tasksDict.Count > 0)
        {
            // Do is called on each unfinished task every frame. A task that completes during this
            // pass is collected in the same pass.
            foreach (KeyValuePair<string, BaseLocationBundleAssetTask> pair in _tasksDict)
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

            // Removal happens after the enumeration because a Dictionary cannot be changed while
            // it is being iterated. The post action runs only once the task is out of the pending
            // set.
            foreach (string bundleName in done)
            {
                BaseLocationBundleAssetTask task = _tasksDict[bundleName];
                _tasksDict.Remove(bundleName);
                task.DoPostAction();
            }

            done.Clear();

            if (_tasksDict.Count > 0)
            {
                yield return null;
            }
        }

        _loading = false;
        _roundTasks.Clear();

        // The callbacks are copied and the field is cleared before invoking them, so a callback
        // that starts a new load registers for the next run instead of being called again now.
        Action<bool> loaded = _onLoaded;
        _onLoaded = null;
        EventHelper.SafeCall(loaded, true);
    }
}
