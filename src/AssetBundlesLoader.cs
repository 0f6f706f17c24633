/*
 * Loads Unity asset bundles by name, either from a local streaming-assets copy or from a server
 * URL, and hands out assets from them through typed getters that build a full asset path and go
 * through a per-bundle asset cache. Bundle metadata (file URL, CRC, version, force-update flag)
 * comes from a server storage, or from a streaming storage when only that one is loaded. A load
 * runs as a coroutine that registers its request in an in-flight table and adds the finished
 * bundle to a static bundle cache. It then raises OnAssetBundleLoad and the caller's callback.
 * Failed necessary loads, except those with response code -100, are queued and retried from a
 * lost-connection popup. Init must run first, since it creates both storages and picks the HD or
 * SD variant that the path builders read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using InGameEvents;
using Match3Engine.FUE;
using Match3Level;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;
using BuildingSettingsSpace;

public class AssetBundlesLoader : MonoSingleton<AssetBundlesLoader> {
    /// <summary>
    /// Picked once in Init by CalculateAssetBundleVariant; SD adds an "sd" suffix to bundle names
    /// and an "SD/" folder to some asset paths.
    /// </summary>
    public enum AssetBundlesVariant {
        GraphicsHD,
        GraphicsSD,
    }

    /// <summary>
    /// Entry of the static bundle cache; Version is the full version the bundle was loaded with,
    /// also written to PlayerPrefs under the bundle name.
    /// </summary>
    public struct AssetBundleCached {
        public AssetBundle Bundle;
        public int Version;
    }

    /// <summary>
    /// In-flight load stored in _bundlesLoadingWWW, so progress can be polled and the download
    /// aborted by bundle name.
    /// </summary>
    public struct RequestData {
        public UnityWebRequest request;
        public AsyncOperation operation;

        public RequestData(UnityWebRequest webRequest, AsyncOperation asyncOperation) {
            request = webRequest;
            operation = asyncOperation;
        }

        /// <summary>
        /// Every RequestData built in this class has a request and a null operation, so the
        /// download-progress branch is the one used.
        /// </summary>
        public float GetProgress() {
            if (request == null) {
                return operation.progress;
            }

            return request.downloadProgress;
        }

        public void Abort() {
            if (request != null) {
                request.Abort();
            }
        }
    }

    /// <summary>
    /// Raised with the bundle name after a successful load, once the bundle is in the bundle cache
    /// and out of the in-flight table, so handlers already see IsAssetBundleLoaded as true.
    /// </summary>
    public event Action<string> OnAssetBundleLoad;

    /// <summary>
    /// Compared with SystemInfo.systemMemorySize, which Unity reports in megabytes; the sum is
    /// 1300.
    /// </summary>
    private const int MIN_MEMORY_SIZE = 1024 + 256 + 20;
    private const int MIN_RESOLUTION = 900;
    private const string TIMEOUT_ERROR = "Timeout error";
    /// <summary>
    /// Length in seconds of each window in which the server download must make progress.
    /// </summary>
    private const float CHECK_TIMEOUT_TIME = 30f;
    private const int MIN_FRAME_COUNT = 5;
    /// <summary>
    /// When the response code equals this value one frame after sending, the stall-timeout loop is
    /// skipped.
    /// </summary>
    private const int CACHE_DOWNLOAD_RESPONCE_CODE = -200;

    private AssetBundlesVariant _variant;

    public BundlesStorage ServerBundlesStorage { get; private set; }
    public StreamingBundlesStorage StreamingBundlesStorage { get; private set; }

    private List<string> _bundlesLoading = new List<string>();

    /// <summary>
    /// Per bundle name, maps type name plus asset path to the loaded asset; a failed load is stored
    /// as null, so it is not retried until the bundle is unloaded.
    /// </summary>
    private Dictionary<string, Dictionary<string, Object>> _assetsCache =
        new Dictionary<string, Dictionary<string, Object>>();

    /// <summary>
    /// Static, so loaded bundles outlive an instance of this class; Init unloads whatever a
    /// previous instance left here.
    /// </summary>
    private static Dictionary<string, AssetBundleCached> _bundlesCache = new Dictionary<string, AssetBundleCached>();

    /// <summary>
    /// Holds a bundle only while its coroutine is downloading; used to skip duplicate starts, to
    /// abort, and to report progress.
    /// </summary>
    private Dictionary<string, RequestData> _bundlesLoadingWWW =
        new Dictionary<string, RequestData>();

    /// <summary>
    /// Names of necessary bundles whose download failed; emptied and reloaded by
    /// TryReloadFailesBundles.
    /// </summary>
    private List<string> _bundlesLoadFailed = new List<string>();

    /// <summary>
    /// Matches "location_" anywhere in a name; such bundles never get the variant suffix.
    /// </summary>
    private static Regex _ignorePostfixRegex = new Regex("location_");

    /// <summary>
    /// Uses whichever storage is loaded, server first; with neither loaded it still returns the
    /// server dictionary, so additions and clears go there.
    /// </summary>
    private Dictionary<string, BundleParams> _serverBundles {
        get {
            //Try to get bundle params from server storage 
            if (ServerBundlesStorage.IsLoaded()) {
                return ServerBundlesStorage.Bundles;
            }
            //Or from streaming if server storage is not available
            if (StreamingBundlesStorage.IsLoaded()) {
                return StreamingBundlesStorage.Bundles;
            }

            // Both storages are created in Init, so this property throws if read before Init runs.
            return ServerBundlesStorage.Bundles;
        }
    }

    protected override void Init() {
        base.Init();

        // Runs before the variant is computed, so stale bundles from the static cache are released
        // before any new load.
        UnloadAssetBundles();

        _variant = CalculateAssetBundleVariant();

        Debug.Log("Bundle Variant " + _variant);

        DontDestroyOnLoad(gameObject);

        int majorVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;

        // Server metadata is kept under the persistent data path, while the streaming storage
        // reads from StreamingAssets/AssetBundles; both are keyed by the same major version.
        ServerBundlesStorage = new BundlesStorage(Application.persistentDataPath, majorVersion);

        StreamingBundlesStorage = new StreamingBundlesStorage(
            string.Format("{0}/{1}", Application.streamingAssetsPath, "AssetBundles"),
            majorVersion
        );
    }

    #region Asset Bundles load

    /// <summary>
    /// Example: bundle "res", path "Icons", asset "coin" gives
    /// "Assets/Prefabs/ResBundles/Icons/coin.asset".
    /// </summary>
    public T GetResourceAsset<T>(string bundleName, string path, string assetName, string extension = "asset", bool useAssetsCache = true)
        where T : Object {
        string fullPath = string.Format("{0}/{1}/{2}.{3}", "Assets/Prefabs/ResBundles", path, assetName, extension);

        return GetBundleAsset<T>(bundleName, fullPath, useAssetsCache);
    }

    public TextAsset GetSettingsXMLAsset(string path, string assetName) {
        return GetSettingsAsset<TextAsset>("settings", path, assetName, "xml");
    }

    /// <summary>
    /// The bundle name and root folder come from the main scene settings; the result is the
    /// ScriptableObject cast to IStagesContainer, or null when the cast fails.
    /// </summary>
    public IStagesContainer GetActionAsset(string folder, string assetName, string bundle = "settings") {
        return GetBundleAsset<ScriptableObject>(
            SceneLoader.Instance.MainSceneSettings.actionsFolder.bundleName,
            string.Format("{0}/{1}/{2}.asset",
                SceneLoader.Instance.MainSceneSettings.actionsFolder.bundlePath, folder, assetName)) as IStagesContainer;
    }

    /// <summary>
    /// This and the typed getters below all load a ScriptableObject from a settings bundle and cast
    /// it with "as", so a wrong type yields null rather than an exception.
    /// </summary>
    public EventPackSettings GetEventPackSettingsAsset(string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName,
            "asset") as EventPackSettings;
    }

    public Business.BusinessSettings GetBusinessPackSettingsAsset(string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName,
            "asset") as Business.BusinessSettings;
    }

    public Ads.AdvertisementSettings GetAdvertisementSettingsAsset(string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName,
            "asset") as Ads.AdvertisementSettings;
    }

    public Tooltips.TooltipDatabase GetTooltipsAsset(string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName,
            "asset") as Tooltips.TooltipDatabase;
    }

    public LevelBoostersSettingsPack GetLevelBoosterSettingsPack(string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName,
            "asset") as LevelBoostersSettingsPack;
    }

    public BoostersSettings GetBoosterSettings(string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName,
            "asset") as BoostersSettings;
    }

    public SpecialEventSettings GetSpecialEventsSettings() {
        return GetSettingsAsset<ScriptableObject>("settings", null, "SpecialEventsSettings",
            "asset") as InGameEvents.SpecialEventSettings;
    }

    public AnimalAreasObject GetJournalData() {
        return GetSettingsAsset<ScriptableObject>("settings", null, "JournalData",
            "asset") as AnimalAreasObject;
    }

    public LevelBoostersSettingsPack GetLevelBoostersSettings(string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName,
            "asset") as LevelBoostersSettingsPack;
    }

    public FUESettings GetFUESettings(string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings_fue", path, assetName,
            "asset") as FUESettings;
    }

    public Assets.Scripts.Quests.QuestsDatabase GetQuestsDatabase(string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName,
            "asset") as Assets.Scripts.Quests.QuestsDatabase;
    }

    public BuildingsSettings GetBuildingSettings(string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName,
            "asset") as BuildingSettingsSpace.BuildingsSettings;
    }


    public Shop.ShopPacksStorage GetShopSettings(string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName,
            "asset") as Shop.ShopPacksStorage;
    }

    public Training.TrainingSettings GetTrainingSettings(string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName,
            "asset") as Training.TrainingSettings;
    }

    public MoreGamesDatabase GetMoreGamesSettings(string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("promo", path, assetName,
            "asset") as MoreGamesDatabase;
    }

    public CoreBackgroundContainers GetCoreBackgroundSettings(string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings", path,
            assetName, "asset") as CoreBackgroundContainers;
    }

    public ProfileAvatarsDatabase GetProfileAvatarsSettings(string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings", path,
            assetName, "asset") as ProfileAvatarsDatabase;
    }

    public ScriptableObject GetPasserDataBase(string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings", "PassersData", assetName,
            "asset");
    }

    public ScriptableObject GetScriptableObject (string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings", path, assetName,
            "asset");
    }

    public LevelData GetMatch3LevelData(string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings_levels", path,
            assetName, "asset") as LevelData;
    }

    public TextAsset GetMatch3TextData(string path, string assetName) {
        return GetSettingsAsset<TextAsset>("settings_levels", path,
            assetName, "xml");
    }

    public StoreProductsData GetAdditionalProductsData(string path, string assetName) {
        return GetSettingsAsset<StoreProductsData>("settings", path,
            assetName, "asset");
    }

    public TextStyleAtlassesSettings GetTextStyleAtlassesSettings(string path = null, string assetName = "TextStyleAtlassesSettings") {
        return GetSettingsAsset<ScriptableObject>("settings", path,
            assetName, "asset") as TextStyleAtlassesSettings;
    }

    public SharingSettings GetSharingSettings(string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings", path,
            assetName, "asset") as SharingSettings;
    }

    public OpenGraphSharingSettings GetOGSharingSettings(string path, string assetName) {
        return GetSettingsAsset<ScriptableObject>("settings", path,
            assetName, "asset") as OpenGraphSharingSettings;
    }

#region UI Assets load

    public TextStyleBase GetTextStyle(string path, string assetName) {
        // Returns null until the ui_main bundle is loaded; the asset is not requested and nothing
        // is cached in that case.
        if (IsAssetBundleLoaded("ui_main")) {
            string fullPath = string.Format("{0}/{1}/{2}.{3}",
                "Assets/Prefabs/UIMainBundles",
                path,
                assetName,
                "asset");

            return GetBundleAsset<TextStyleBase>("ui_main", fullPath);
        }

        return null;
    }

    public TaskDataBase GetTaskSettings() {
        if (IsAssetBundleLoaded("ui_main")) {
            // Looked up by bare asset name rather than full path; the name-based loader throws if
            // the bundle is missing, which is why the loaded check comes first.
            return GetBundleAssetByName<TaskDataBase>("ui_main", "TaskDataBase");
        }

        return null;
    }

    public CurrencySettings GetCurrencySettings() {
        if (IsAssetBundleLoaded("ui_main")) {
            return GetBundleAssetByName<CurrencySettings>("ui_main", "CurrencySettings");
        }

        return null;
    }

    public IAPSettings GetIAPSettings() {
        return GetSettingsAsset<IAPSettings>("settings", null, "IAPSettings", "asset");
    }

    /// <summary>
    /// Example: path null, asset "IAPSettings" gives "Assets/SettingsBundles/IAPSettings.asset";
    /// with path "Shop" it gives "Assets/SettingsBundles/Shop/IAPSettings.asset".
    /// </summary>
    public T GetSettingsAsset<T>(string bundleName, string path, string assetName,
        string extension = "asset") where T : Object {
        string fullPath;

        if (string.IsNullOrEmpty(path)) {
            fullPath = string.Format("{0}/{1}.{2}",
                "Assets/SettingsBundles",
                assetName,
                extension);
        } else {
            fullPath = string.Format("{0}/{1}/{2}.{3}",
                "Assets/SettingsBundles",
                path,
                assetName,
                extension);
        }

        return GetBundleAsset<T>(bundleName, fullPath);
    }

#endregion

#region Variated Assets load

    /// <summary>
    /// Only the asset path gets the SD folder here; the bundle name is used unchanged.
    /// </summary>
    public T GetLocationAtlasAsset<T>(string bundleName, string assetName) where T : SpriteAssetData {
        string SDPrefix = string.Empty;

        if (GetAssetBundleVariant() == AssetBundlesVariant.GraphicsSD) {
            SDPrefix = "SD/";
        }

        string fullPath = string.Format("{0}/{1}{2}.{3}",
            "Assets/Art/Locations/Atlases",
            SDPrefix,
            assetName,
            "asset");

        return GetBundleAsset<T>(bundleName, fullPath);
    }

    /// <summary>
    /// In SD both change: bundle "forest", asset "ground", path "Assets/Art" become bundle
    /// "forestsd" and "Assets/Art/SD/ground.mat".
    /// </summary>
    public Material GetLocationAsset(string bundleName, string assetName, string assetPath) {
        string SDPrefix = string.Empty;
        if (GetAssetBundleVariant() == AssetBundlesVariant.GraphicsSD) {
            SDPrefix = "SD/";
            bundleName += "sd";
        }

        string fullPath = string.Format("{0}/{1}{2}.{3}",
            assetPath,
            SDPrefix,
            assetName,
            "mat");

        return GetBundleAsset<Material>(bundleName, fullPath);
    }

#endregion

    /// <summary>
    /// Synchronous cached lookup. The key joins the type's full name and the path, so the same path
    /// asked for as two types is cached twice.
    /// </summary>
    public T GetBundleAsset<T>(string bundleName, string fullPath, bool useAssetCache = true) where T : Object {
        if (!_assetsCache.ContainsKey(bundleName)) {
            _assetsCache.Add(bundleName, new Dictionary<string, Object>());
        }

        string key = typeof(T) + fullPath;

        // A cache hit returns the stored asset even when useAssetCache is false; false only keeps
        // a fresh load from being stored.
        if (!_assetsCache[bundleName].ContainsKey(key)) {
            T asset = null;

            // A missing bundle or asset gives null here, since LoadAssetFromBundle logs and
            // swallows the error.
            if (!IsBundlesDisabled()) {
                asset = LoadAssetFromBundle<T>(bundleName, fullPath);
            }

            if (!useAssetCache) {
                return asset;
            }

            _assetsCache[bundleName].Add(key, asset);
        }

        return _assetsCache[bundleName][key] as T;
    }

    /// <summary>
    /// Returns the AssetBundleRequest when a load starts, so a coroutine can yield on it, and
    /// delivers the asset through callBack when the load completes.
    /// </summary>
    public YieldInstruction GetBundleAssetAsync<T>(string bundleName, string fullPath, Action<T> callBack,
        bool useAssetCache = true) where T : Object {
        if (!_assetsCache.ContainsKey(bundleName)) {
            _assetsCache.Add(bundleName, new Dictionary<string, Object>());
        }

        string key = typeof(T) + fullPath;

        // Loads again when the key is absent or caching is off; otherwise falls through and calls
        // back at once with the cached asset.
        if (!_assetsCache[bundleName].ContainsKey(key) || !useAssetCache) {
            T asset = null;

            if (!IsBundlesDisabled()) {
                // If the bundle is not in the bundle cache, the loader logs, returns a plain
                // YieldInstruction and never invokes this callback.
                return LoadAssetFromBundleAsync<T>(bundleName, fullPath, x => {
                    asset = (x as AssetBundleRequest).asset as T;
                    if (useAssetCache) {
                        // The indexer overwrites an entry cached while this load ran, for example
                        // by a second async request for the same asset.
                        _assetsCache[bundleName][key] = asset;
                    }

                    EventHelper.SafeCall(callBack, asset);
                });
            }
        }

        // Reached on a cache hit: the callback runs synchronously before this method returns.
        EventHelper.SafeCall(callBack, _assetsCache[bundleName][key] as T);
        return new YieldInstruction();
    }

    /// <summary>
    /// Same caching rules as GetBundleAsset, but the loader throws when the bundle is not loaded
    /// instead of returning null.
    /// </summary>
    public T GetBundleAssetByName<T>(string bundleName, string assetName, bool useAssetCache = true) where T : Object {
        if (!_assetsCache.ContainsKey(bundleName)) {
            _assetsCache.Add(bundleName, new Dictionary<string, Object>());
        }

        string key = typeof(T) + assetName;

        if (!_assetsCache[bundleName].ContainsKey(key)) {
            T asset = null;

            if (!IsBundlesDisabled()) {
                asset = LoadAssetFromBundleByName<T>(bundleName, assetName);
            }

            if (!useAssetCache) {
                return asset;
            }

            _assetsCache[bundleName].Add(key, asset);
        }

        return _assetsCache[bundleName][key] as T;
    }

    /// <summary>
    /// Not cached; each call loads every asset of type T from the bundle again and throws if the
    /// bundle is not loaded.
    /// </summary>
    public T[] GetAllBundleAssets<T>(string bundleName) where T : Object {
        T[] results = new T[0];

        if (!IsBundlesDisabled()) {
            results = LoadAllAssetsFromBundle<T>(bundleName);
        }

        return results;
    }

    public bool IsAssetBundleLoaded(string bundleName) {
        return IsBundlesDisabled() || _bundlesCache.ContainsKey(bundleName);
    }

    /// <summary>
    /// Returns the file name of the scene at the given index, so "Assets/Scenes/Main.unity" becomes
    /// "Main"; an index past the scene list throws.
    /// </summary>
    public string GetSceneFromBundle(string bundleName, int number = 0) {
        if (IsAssetBundleLoaded(bundleName)) {
            AssetBundle bundle = _bundlesCache[bundleName].Bundle;
            string[] scenes = bundle.GetAllScenePaths();
            return Path.GetFileNameWithoutExtension(scenes[number]);
        }

        return string.Empty;
    }

    /// <summary>
    /// Fire-and-forget start; does nothing when the bundle is already loaded or downloading.
    /// </summary>
    public void LoadAssetBundle(string bundleName, bool necessaryLoad = true) {
        if (!_bundlesCache.ContainsKey(bundleName) && !_bundlesLoadingWWW.ContainsKey(bundleName)) {
            StartCoroutine(LoadAssetBundleWWW(bundleName, necessaryLoad, null));
        }
    }

    /// <summary>
    /// If the bundle is loaded, the callback runs now; if it is downloading, a one-shot handler
    /// runs it when OnAssetBundleLoad reports this name.
    /// </summary>
    public void LoadAssetBundleWithCallback(string bundleName, bool necessaryLoad, Action callback) {
        if (!_bundlesCache.ContainsKey(bundleName) && !_bundlesLoadingWWW.ContainsKey(bundleName)) {
            StartCoroutine(LoadAssetBundleWWW(bundleName, necessaryLoad, callback));
        } else {
            if (_bundlesCache.ContainsKey(bundleName)) {
                EventHelper.SafeCall(callback);
            } else if (callback != null) {
                CallOnBundleLoad(bundleName, callback);
            }
        }
    }

    /// <summary>
    /// Only cancels the request; the entry is left for the load coroutine to remove when it
    /// resumes.
    /// </summary>
    public void AbortAssetBundle(string bundleName) {
        if (_bundlesLoadingWWW.ContainsKey(bundleName)) {
            _bundlesLoadingWWW[bundleName].Abort();
        }
    }

    /// <summary>
    /// The asset cache for the bundle is dropped first so no cached lookup returns objects from the
    /// unloaded bundle; with unloadAllLoadedObjects false, objects already loaded stay alive.
    /// </summary>
    public void UnloadAssetBundle(string bundleName, bool unloadAllLoadedObjects = false) {
        if (_bundlesCache.ContainsKey(bundleName)) {
            _assetsCache.Remove(bundleName);
            _bundlesCache[bundleName].Bundle.Unload(unloadAllLoadedObjects);
            _bundlesCache.Remove(bundleName);

            // Frees objects no longer referenced after the unload.
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Loaded gives 1, in flight gives the request's download progress, unknown gives 0.
    /// </summary>
    public float GetBundleLoadingProgress(string bundleName) {
        if (IsAssetBundleLoaded(bundleName)) {
            return 1f;
        } else if (_bundlesLoadingWWW.ContainsKey(bundleName)) {
            RequestData rd = _bundlesLoadingWWW[bundleName];
            // Clamped so a negative progress report from the request comes out as 0.
            return Math.Max(0f, rd.GetProgress());
        } else {
            return 0f;
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException when the active metadata has no entry for the name.
    /// </summary>
    public int GetBundleFullVersion(string bundleName) {
        return _serverBundles[bundleName].fullVersion;
    }

    /// <summary>
    /// The first entry for a name wins; later params with the same name are ignored.
    /// </summary>
    public void AddBundleParams(BundleParams bp) {
        if (!_serverBundles.ContainsKey(bp.name)) {
            _serverBundles.Add(bp.name, bp);
        }
    }

    public bool IsServerContainsBundle(string bundleName) {
        return _serverBundles.ContainsKey(bundleName);
    }

    public BundleParams GetServerBundleParams(string bundleName) {
        return _serverBundles[bundleName];
    }

    public AssetBundlesVariant GetAssetBundleVariant() {
        return _variant;
    }

    /// <summary>
    /// Static so it can run before Init. Example: with no PlayerPrefs override, 1024 MB and a
    /// 720x1280 screen give SD, while 1024 MB and 1080x1920 give HD, and 2048 MB gives HD at any
    /// size.
    /// </summary>
    public static AssetBundlesVariant CalculateAssetBundleVariant() {
        // A stored value of 1 forces SD regardless of memory or screen size.
        if (PlayerPrefs.GetInt("GraphicsSD") == 1) {
            return AssetBundlesVariant.GraphicsSD;
        }

        if (SystemInfo.systemMemorySize > MIN_MEMORY_SIZE) {
            return AssetBundlesVariant.GraphicsHD;
        } else if (Screen.height <= MIN_RESOLUTION || Screen.width <= MIN_RESOLUTION) {
            return AssetBundlesVariant.GraphicsSD;
        } else {
            return AssetBundlesVariant.GraphicsHD;
        }
    }

    /// <summary>
    /// Example: "ui_main" becomes "ui_mainsd" in SD and stays "ui_main" in HD; "location_forest" is
    /// never changed.
    /// </summary>
    public string AppendVariantName(string bundleName) {
        if (_ignorePostfixRegex.IsMatch(bundleName)) {
            return bundleName;
        }

        string postfix;

        switch (_variant) {
            case AssetBundlesVariant.GraphicsSD:
                postfix = "sd";
                break;
            default:
                postfix = string.Empty;
                break;
        }

        return string.Format("{0}{1}", bundleName, postfix);
    }

    /// <summary>
    /// The coroutine tries the streaming copy first, then the server, and on success fills the
    /// bundle cache and notifies listeners.
    /// </summary>
    private IEnumerator LoadAssetBundleWWW(string bundleName, bool necessaryLoad, Action callback) {
        // The server request below relies on Unity's cache, which must be ready before versioned
        // downloads or expiration settings are used.
        while (!Caching.ready) {
            yield return null;
        }

        // Another coroutine may have finished this bundle while this one waited for the cache.
        if (_bundlesCache.ContainsKey(bundleName)) {
            yield break;
        }
        //При множественном обращении того же бандла еще раз прицепимся к событию
        if (_bundlesLoadingWWW.ContainsKey(bundleName) && callback != null) {
            // This handler is not removed after it fires, so it runs the callback on every later
            // load event for this name.
            OnAssetBundleLoad += delegate(string x) {
                if (x.Equals(bundleName)) {
                    EventHelper.SafeCall(callback);
                }
            };
            yield break;
        }

        Caching.expirationDelay = ResourceManager.GetGeneralSettings().cacheExpirationDelay;

        if (ResourceManager.GetGeneralSettings().DebugMode) {
            Debug.Log("Load Asset Bundle " + bundleName);
        }

        string bundleURL = GetBundleURL(bundleName);
        // Both lookups throw, wrapped with the bundle name, when the metadata has no entry for it.
        int bundleVersion = GetBundleFullVersion(bundleName);

        //Try to load from streamingAssets if it's possible
        string streamingFilePath = string.Format("{0}/{1}/{2}",
            Application.streamingAssetsPath,
            "AssetBundles",
            bundleName
        );
        uint crc = GetBundleCRC(bundleName);

        // A CRC match means the bundled copy is the same build as the server's, so the download
        // can be skipped.
        bool isExistsInStreaming = StreamingBundlesStorage.EqualCRC(bundleName, crc);
        bool forceUpdate = ServerBundlesStorage.IsContainsBundle(bundleName) &&
                           ServerBundlesStorage.GetBundleParams(bundleName).forceUpdate;

        // With ForceStreamingBundles set, any streaming copy is accepted even when its CRC
        // differs.
        if (!isExistsInStreaming && ResourceManager.GetGeneralSettings().ForceStreamingBundles) {
            isExistsInStreaming = StreamingBundlesStorage.IsContainsBundle(bundleName);
        }

        // A server forceUpdate flag skips the streaming copy and always downloads.
        if (!forceUpdate && isExistsInStreaming) {
            using (UnityWebRequest w = UnityWebRequest.GetAssetBundle(streamingFilePath)) {
                // Registered so progress and abort work for local loads too; the server request
                // below overwrites this entry if the local load fails.
                _bundlesLoadingWWW[bundleName] = new RequestData(w, null);
                yield return w.SendWebRequest();

                // A network error or null bundle content falls through to the server download
                // instead of failing.
                if (!w.isNetworkError) {
                    Debug.Log("<b>Download from streamingAssetsPath</b> " + bundleName);

                    AssetBundle downloadedBundle = DownloadHandlerAssetBundle.GetContent(w);
                    if (downloadedBundle != null) {
                        // Recorded so IsBundleCached reports this version as present later.
                        PlayerPrefs.SetInt(bundleName, bundleVersion);
                        _bundlesCache.Add(bundleName,
                            new AssetBundleCached {Bundle = downloadedBundle, Version = bundleVersion});
                        _bundlesLoadingWWW.Remove(bundleName);
                        
                        EventHelper.SafeCall(OnAssetBundleLoad, bundleName);
                        EventHelper.SafeCall(callback);

                        yield break;
                    }
                }
            }
        }

        // The version is passed so Unity's cache can serve an already-downloaded copy; a CRC of 0
        // makes Unity skip the CRC check.
        using (UnityWebRequest w = UnityWebRequest.GetAssetBundle(bundleURL, (uint) bundleVersion, 0)) {
            bool timeOutError = false;

            UnityWebRequestAsyncOperation o = w.SendWebRequest();
            _bundlesLoadingWWW[bundleName] = new RequestData(w, null);

            // The response code is read after one frame, to choose whether the stall check below
            // runs.
            yield return new WaitForEndOfFrame();

            if (ResourceManager.GetGeneralSettings().DebugMode) {
                Debug.Log(bundleName + " " + w.responseCode);
            }

            if (w.responseCode != CACHE_DOWNLOAD_RESPONCE_CODE) {
                int frameCount = 0;
                float oldProgress = 0f;
                float loadTime = 0f;
                // Stall check: every 30 seconds of unscaled time, progress must have grown by more
                // than Mathf.Epsilon. Example: 0.40 at one check and 0.40 at the next flags a
                // timeout, while 0.40 then 0.55 starts a new window.
                while (!o.isDone) {
                    yield return new WaitForEndOfFrame();
                    loadTime += Time.unscaledDeltaTime;
                    frameCount++;
                    if (loadTime >= CHECK_TIMEOUT_TIME) {
                        float deltaProgress = w.downloadProgress;

                        // Needing more than 5 frames in the window keeps one very long frame, such
                        // as after the app was suspended, from counting as a stall; it only resets
                        // the window.
                        if ((deltaProgress - oldProgress) <= Mathf.Epsilon && frameCount > MIN_FRAME_COUNT) {
                            timeOutError = true;
                            break;
                        } else {
                            loadTime = 0f;
                            oldProgress = deltaProgress;
                            frameCount = 0;
                        }
                    }
                }
            }

            // On failure the bundle leaves the in-flight table so a later LoadAssetBundle can
            // start it again.
            if (w.isNetworkError || w.isHttpError || timeOutError) {
                _bundlesLoadingWWW.Remove(bundleName);

                // Only necessary loads show the popup and queue a retry; for an optional load or
                // response code -100 the callback is not invoked.
                if (necessaryLoad && w.responseCode != -100) {
                    if (!_bundlesLoadFailed.Contains(bundleName)) {
                        _bundlesLoadFailed.Add(bundleName);
                    }
                    MonoSingleton<UIMainController>.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupCheckConnection(TryReloadFailesBundles);
                    if (callback != null) {
                        // The callback waits for the retried load to succeed and raise
                        // OnAssetBundleLoad.
                        CallOnBundleLoad(bundleName, callback);
                    }
                }

                if (ResourceManager.GetGeneralSettings().DebugMode) {
                    Debug.LogException(new Exception(String.Format("WWW download {0} had an error: {1}, {2}", bundleName, w.error, w.responseCode)));
                }

                yield break;
            } else {
                Debug.Log("<b>Download from server</b> " + bundleName);

                AssetBundle downloadedAssetBundle = DownloadHandlerAssetBundle.GetContent(w);

                if (ResourceManager.GetGeneralSettings().DebugMode) {
                    Debug.Log("Finish load Asset Bundle " + bundleName);
                }

                PlayerPrefs.SetInt(bundleName, bundleVersion);
                // Dictionary.Add throws if the name is already present, so this relies on the
                // loaded and in-flight checks made before the download.
                _bundlesCache.Add(bundleName,
                    new AssetBundleCached {Bundle = downloadedAssetBundle, Version = bundleVersion});
            }

            _bundlesLoadingWWW.Remove(bundleName);
            
            EventHelper.SafeCall(OnAssetBundleLoad, bundleName);
            EventHelper.SafeCall(callback);
        }
    }

    /// <summary>
    /// Called by the lost-connection popup; reports the retry to analytics when that controller
    /// exists, then restarts every queued bundle.
    /// </summary>
    private void TryReloadFailesBundles(PopupCallbackParameters obj) {
        if (MonoSingleton<AnalyticsController>.HasInstance) {
            var analyticsDto = new DTOBundles();
            analyticsDto.buildVersion = Application.version;
            analyticsDto.environment = ResourceManager.GetGeneralSettings().environment.ToString();
            analyticsDto.majorBundleVersion = ResourceManager.GetGeneralSettings().majorBundleVersion.ToString();
            MonoSingleton<AnalyticsController>.Instance.Call<IBundlesHandler>(x => x.TryAgainBundlesLoading(analyticsDto));
        }

        // The list is copied and cleared first, so bundles that fail again are queued afresh
        // instead of piling onto the old entries.
        List<string> tmpList = new List<string>(_bundlesLoadFailed);
        _bundlesLoadFailed.Clear();
        foreach (var bundleName in tmpList) {
            // Restarted as necessary loads without callbacks; callbacks from the failed attempt
            // are already waiting on OnAssetBundleLoad.
            LoadAssetBundle(bundleName);
        }
    }

    /// <summary>
    /// One-shot subscription: the handler removes itself the first time the event reports this
    /// bundle name, then runs the callback.
    /// </summary>
    private void CallOnBundleLoad(string bundleName, Action callback) {
        Action<string> handler = null;
        handler = x => {
            if (x.Equals(bundleName)) {
                OnAssetBundleLoad -= handler;
                EventHelper.SafeCall(callback);
            }
        };
        OnAssetBundleLoad += handler;
    }

    private void UnloadAssetBundles() {
        foreach (var pair in _bundlesCache) {
            pair.Value.Bundle.Unload(false);
        }

        _bundlesCache.Clear();
    }

    /// <summary>
    /// A missing bundle or asset is logged and returned as null rather than thrown, which
    /// GetBundleAsset then caches.
    /// </summary>
    private T LoadAssetFromBundle<T>(string bundleName, string path) where T : Object {
        try {
            AssetBundleCached abc = _bundlesCache[bundleName];
            return abc.Bundle.LoadAsset<T>(path);
        }
        catch (Exception ex) {
            Debug.LogFormat("{0}/{1}", path, ex);
            return null;
        }
    }

    /// <summary>
    /// On success the callback is attached to the request's completed event; on failure the error
    /// is logged and the callback is never attached.
    /// </summary>
    private YieldInstruction LoadAssetFromBundleAsync<T>(string bundleName, string path, Action<AsyncOperation> callBack) where T : Object {
        try {
            AssetBundleCached abc = _bundlesCache[bundleName];
            AssetBundleRequest operation = abc.Bundle.LoadAssetAsync<T>(path);
            operation.completed += callBack;
            return operation;
        }
        catch (Exception ex) {
            Debug.LogFormat("{0}/{1}", path, ex);
            return new YieldInstruction();
        }
    }

    public bool IsBundlesDisabled() {
        return false;
    }

    private bool UseCacheToDownload(string bundleName) {
        return _serverBundles != null;
    }

    /// <summary>
    /// Unlike LoadAssetFromBundle, errors are rethrown wrapped in an exception whose message is the
    /// bundle name.
    /// </summary>
    private T LoadAssetFromBundleByName<T>(string bundleName, string assetName) where T : Object {
        try {
            AssetBundleCached abc = _bundlesCache[bundleName];
            return abc.Bundle.LoadAsset<T>(assetName);
        }
        catch (Exception ex) {
            throw new Exception(bundleName, ex);
        }
    }

    private T[] LoadAllAssetsFromBundle<T>(string bundleName) where T : Object {
        try {
            AssetBundleCached abc = _bundlesCache[bundleName];
            return abc.Bundle.LoadAllAssets<T>();
        }
        catch (Exception ex) {
            throw new Exception(bundleName, ex);
        }
    }

    /// <summary>
    /// Reads the download URL from the active metadata; an unknown name throws wrapped with the
    /// bundle name.
    /// </summary>
    private string GetBundleURL(string bundleName) {
        try {
            BundleParams bp = _serverBundles[bundleName];
            return bp.fileName;
        }
        catch (Exception ex) {
            throw new Exception(bundleName, ex);
        }
    }

    private uint GetBundleCRC(string bundleName) {
        try {
            BundleParams bp = _serverBundles[bundleName];
            return bp.crc;
        }
        catch (Exception ex) {
            throw new Exception(bundleName, ex);
        }
    }

    private int GetBundleVersion(string bundleName) {
        try {
            BundleParams bp = _serverBundles[bundleName];
            return bp.version;
        }
        catch (Exception ex) {
            throw new Exception(bundleName, ex);
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for a name missing from the active metadata.
    /// </summary>
    public int GetBundleSize(string bandleName) {
        return GetServerBundleParams(bandleName).filesize;
    }

    /// <summary>
    /// True when the version last loaded, read from PlayerPrefs, equals the current full version,
    /// or when Unity's cache already holds the URL at that version.
    /// </summary>
    public bool IsBundleCached(string bundleName) {
        string url = GetBundleURL(bundleName);
        int version = GetBundleFullVersion(bundleName);
        // With no PlayerPrefs entry this stays 0, so a bundle whose full version is 0 counts as
        // cached.
        int existingVersion = 0;

        if (PlayerPrefs.HasKey(bundleName)) {
            existingVersion = PlayerPrefs.GetInt(bundleName);
        }

        return version == existingVersion || (Caching.ready && Caching.IsVersionCached(url, version));
    }

    /// <summary>
    /// True only when the streaming storage has the bundle with the same CRC as the active
    /// metadata.
    /// </summary>
    public bool IsBundleInStreamingAssets(string bundleName) {
        string streamingFilePath = string.Format("{0}/{1}/{2}",
            Application.streamingAssetsPath,
            "AssetBundles",
            bundleName
        );

        uint crc = GetBundleCRC(bundleName);

        //Check for CRC
        return StreamingBundlesStorage.EqualCRC(bundleName, crc);
    }

    /// <summary>
    /// Clears whichever dictionary _serverBundles resolves to at the moment, server or streaming.
    /// </summary>
    public void ClearBundleParams() {
        _serverBundles.Clear();
    }
    
    /// <summary>
    /// Only sets the field: bundles already loaded and assets already cached keep their old
    /// variant, and later path builders and AppendVariantName use the new one.
    /// </summary>
    public void SetVariant(int variant)
    {
        _variant = (AssetBundlesVariant)variant;
    }

    #endregion
}
