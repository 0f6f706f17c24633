/*
 * Loads settings, localization sheets and referenced assets. Game settings, non-predefined text
 * sheets and the AB test controller come from a loaded asset bundle when there is one, and from
 * Resources otherwise. Named getters check an entry under a plain name before calling GetResource,
 * which keeps its own entry keyed by type and path, so one successful load fills two entries in
 * the same dictionary. Getters without a named check, such as GetQuestDatabase, still get a cached
 * object after the first successful load through GetResource. Bundle results are never stored
 * here, and ClearCache empties every entry so each getter loads again.
 */
using System;
using System.Collections.Generic;
using Ads;
using Mails;
using Match3Engine;
using Tooltips;
using Training;
using Assets.Scripts.Quests;
using UnityEngine;
using Object = UnityEngine.Object;


/// <summary>
/// Caches loaded assets by name for the whole session, until ClearCache.
/// </summary>
public static class ResourceManager
{
    /// <summary>
    /// Holds UnityEngine.Object, so each getter casts back with as, which gives null on a type
    /// mismatch rather than throwing.
    /// </summary>
    private static Dictionary<string, Object> _cache = new Dictionary<string, Object>();

    public static GeneralSettings GetGeneralSettings()
    {
        if (_cache.ContainsKey("GeneralSettings"))
        {
            return _cache["GeneralSettings"] as GeneralSettings;
        }
        // A missing asset is cached as null, so the load is not retried.
        GeneralSettings asset = GetResource<GeneralSettings>("GeneralSettings");
        _cache.Add("GeneralSettings", asset);
        return asset;
    }

    /// <summary>
    /// Always from the bundle loader, never from Resources.
    /// </summary>
    public static CurrencySettings GetCurrencySettings()
    {
        return AssetBundlesLoader.Instance.GetCurrencySettings();
    }

    public static BoostersSettings GetBoosterSettings()
    {
        if (_cache.ContainsKey("BoosterSettings"))
        {
            return _cache["BoosterSettings"] as BoostersSettings;
        }
        BoostersSettings asset = GetResource<BoostersSettings>("BoosterSettings");
        _cache.Add("BoosterSettings", asset);
        return asset;
    }

    public static GameSettings GetGameSettings()
    {
        // A loaded settings bundle takes priority over the built-in Resources copy; the result is
        // not cached here.
        if (AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"))
        {
            // With no loader instance or no settings bundle, the Resources copy is used instead,
            // and GetResource caches that copy under its type key.
            return AssetBundlesLoader.Instance.GetBundleAsset<GameSettings>("settings", "Assets/Resources/GameSettings.asset", true);
        }
        return GetResource<GameSettings>("GameSettings");
    }

    public static LocationBuildingsCloudSettings GetLocationBuildingCloudSettings()
    {
        if (_cache.ContainsKey("LocationBuildingCloudSettings"))
        {
            return _cache["LocationBuildingCloudSettings"] as LocationBuildingsCloudSettings;
        }
        LocationBuildingsCloudSettings asset = GetResource<LocationBuildingsCloudSettings>("LocationBuildingCloudSettings");
        _cache.Add("LocationBuildingCloudSettings", asset);
        return asset;
    }

    public static Match3Settings GetMatch3Settings()
    {
        if (_cache.ContainsKey("Match3Settings"))
        {
            return _cache["Match3Settings"] as Match3Settings;
        }
        Match3Settings asset = GetResource<Match3Settings>("Match3Settings");
        _cache.Add("Match3Settings", asset);
        return asset;
    }

    public static AdvertisementSettings GetAdvertisementSettings()
    {
        if (_cache.ContainsKey("AdvertisementSettings"))
        {
            return _cache["AdvertisementSettings"] as AdvertisementSettings;
        }

        AdvertisementSettings asset = GetResource<AdvertisementSettings>("AdvertisementSettings");
        _cache.Add("AdvertisementSettings", asset);
        return asset;
    }

    public static Mails.Mails GetAllMails()
    {
        if (_cache.ContainsKey("Mails"))
        {
            return _cache["Mails"] as Mails.Mails;
        }
        Mails.Mails asset = GetResource<Mails.Mails>("Mails");
        _cache.Add("Mails", asset);
        return asset;
    }

    public static TooltipDatabase GetTooltips()
    {
        if (_cache.ContainsKey("Tooltips"))
        {
            return _cache["Tooltips"] as TooltipDatabase;
        }
        TooltipDatabase asset = GetResource<TooltipDatabase>("Tooltips");
        _cache.Add("Tooltips", asset);
        return asset;
    }

    public static TrainingSettings GetTrainingSettings()
    {
        if (_cache.ContainsKey("TrainingSettings"))
        {
            return _cache["TrainingSettings"] as TrainingSettings;
        }
        TrainingSettings asset = GetResource<TrainingSettings>("TrainingSettings");
        _cache.Add("TrainingSettings", asset);
        return asset;
    }

    public static ScreenshotBotSettings GetScreenshotBotSettings()
    {
        if (_cache.ContainsKey("ScreenshotBotSettings"))
        {
            return _cache["ScreenshotBotSettings"] as ScreenshotBotSettings;
        }
        ScreenshotBotSettings asset = GetResource<ScreenshotBotSettings>("ScreenshotBotSettings");
        _cache.Add("ScreenshotBotSettings", asset);
        return asset;
    }

    public static FueMatch3Storage GetGameFueStorage()
    {
        if (_cache.ContainsKey("GameFUESettings"))
        {
            return _cache["GameFUESettings"] as FueMatch3Storage;
        }
        FueMatch3Storage asset = GetResource<FueMatch3Storage>("GameFUESettings");
        _cache.Add("GameFUESettings", asset);
        return asset;
    }

    public static StoreProductsData GetProductData()
    {
        // There is no named cache entry here, but GetResource keeps a successful load, so repeated
        // calls return the same object until ClearCache.
        return GetResource<StoreProductsData>("StoreProductsData");
    }

    public static AnalyticsSettings GetAnalyticsSettings()
    {
        return GetResource<AnalyticsSettings>("AnalyticsSettings");
    }

    public static QuestsDatabase GetQuestDatabase()
    {
        return GetResource<QuestsDatabase>("QuestsDatabase");
    }
    
    public static LanguageAsset GetLanguageFileAsset(LanguageCode currentLanguage, string sheetTitle)
    {
        // The predefined sheet always comes from Resources, even when the text bundle is loaded.
        if (sheetTitle != Language.settings.predefSheetTitle && AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings_text"))
        {
            // For a language code and sheet title the bundle path is
            // Assets/Localization/Languages/{code}_{sheet}.asset, while the Resources fallback
            // below drops the folder prefix and extension and uses Languages/{code}_{sheet}.
            var assetPath = $"{"Assets/Localization/Languages/"}{currentLanguage}_{sheetTitle}.asset";
            
            return AssetBundlesLoader.Instance.GetBundleAsset<LanguageAsset>("settings_text", assetPath, true);            
        }

        return GetResource<LanguageAsset>(string.Format("Languages/{0}_{1}", currentLanguage, sheetTitle));
    }

    public static ABTestController GetABTestController()
    {
        if (AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings_ab"))
        {
            // The asset is looked up by name inside the bundle, unlike the other bundle reads,
            // which use a full asset path.
            return AssetBundlesLoader.Instance.GetBundleAssetByName<ABTestController>("settings_ab", "ABTestController", true);
        }
        // Null when no AB bundle is loaded; callers must handle that.
        return null;
    }
    
    public static T GetAssetByReference<T>(string reference) where T : Object
    {
        // The reference is passed as the prefab name, so the load path becomes
        // AssetReferences/{reference}.
        var so = GetResource<AssetReferenceSO>("AssetReferences", reference);

        if (so == null || so.asset == null)
        {
            Debug.LogError("asset is null " + reference);
            // For a reference type T this is null, the same result a failed GetResource gives.
            return default;
        }

        // Throws an InvalidCastException if the referenced asset is not a T.
        return (T)so.asset;
    }

    public static T GetResource<T>(string path, string prefabName = "") where T : Object
    {
        string resourcePath = path;
        // Null and empty both skip the suffix, so path Languages with no prefab name loads
        // Languages itself.
        if (prefabName != null && prefabName != string.Empty && prefabName.Length > 0)
        {
            resourcePath += "/" + prefabName;
        }
        
        // The type is part of the key so two types at one path do not collide.
        string key = typeof(T) + resourcePath;
        if (!_cache.ContainsKey(key))
        {
            // Resources.Load returns null when no asset of type T is at the path, which leads to
            // the early return below.
            T resource = Resources.Load<T>(resourcePath);
            // Failed loads are not cached, so a later call tries again.
            if (resource != null)
            {
                _cache.Add(key, resource);
            }
            else
            {
                return null;
            }
        }
        // The key includes typeof(T), so the stored object was loaded as T and the cast returns
        // it.
        return _cache[key] as T;
    }

    /// <summary>
    /// Named getters that cached null for a missing asset will try to load it again after this
    /// call.
    /// </summary>
    public static void ClearCache()
    {
        _cache.Clear();
        // Dropping references first lets Unity unload assets only this cache held.
        Resources.UnloadUnusedAssets();
    }

}
