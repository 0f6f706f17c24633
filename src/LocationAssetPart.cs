/*
 * Describes one piece of a location: serialized data mapping bundles to sprite atlases and
 * renderers, plus building objects and skin components that are matched by name to runtime
 * Building entries. With autoStart set, the part registers itself with the location manager once
 * the manager's Awake has run. The manager then calls the link methods with a shared building
 * dictionary, and each link method does its work at most once per instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class LocationAssetPart : MonoBehaviour {
    [Serializable]
    public struct LocationSprites {
        public string spritePath;
        public List<SpriteRenderer> spriteRenderers;
    }

    [Serializable]
    public struct LocationSpritesAtlas {
        public string spriteAtlasName;
        public List<LocationSprites> assets;
    }

    [Serializable]
    public struct LocationPart {
        public string bundleName;
        public List<LocationSpritesAtlas> atlases;
    }

    /// <summary>
    /// Flattened form of one renderer together with the bundle, atlas and path its sprite comes
    /// from.
    /// </summary>
    protected class LocationSpriteAssetData {
        public SpriteRenderer spriteRenderer;
        public string bundleName;
        public string spriteAtlasName;
        public string spritePath;
    }

    public List<LocationPart> locationParts = new List<LocationPart>();

    [AssetPath(typeof(SpriteAssetDataBase))] public string spriteAssetDataBaseGUID =
        "0c62c1ab3250d754f956b71848ac30e9";

    [AssetPath(typeof(SpriteAssetDataBase))] public string changeSpriteAssetDataBaseGUID = "null";

    public List<BuildingGameObject> buildings;
    public List<BuildingSkinComponent> linkSkins;

    private bool m_Linked;
    private bool m_LinkedSkins;

    public bool autoStart;

    protected void Start() {
        if (autoStart) {
            // If the manager has already started, OnStart runs right here; otherwise it runs
            // during the manager's Awake.
            LocationAssetManager.OnStart += OnStart;
        }
    }

    protected void OnStart() {
        LocationAssetManager.Instance.AddSubPart(this);
    }

    public LocationPart GetPart(string bundleName) {
        // With no match, Find returns the default struct, whose bundleName and atlases are both
        // null.
        return locationParts.Find((x) => x.bundleName == bundleName);
    }

    public void LinkBuildings(Dictionary<string, Building> sourceBuildings) {
        // The flag is set even when nothing matched, so a later call with a fuller dictionary does
        // nothing.
        if (m_Linked) {
            return;
        }

        for (int i = 0; i < buildings.Count; i++) {
            BuildingGameObject item = buildings[i];
            // Null entries and names missing from the dictionary are skipped without error.
            if (item != null && sourceBuildings.ContainsKey(item.buildingName)) {
                Building building = sourceBuildings[item.buildingName];

                building.SetGameObject(item);
            }
        }

        m_Linked = true;
    }

    public void LinkSkins(Dictionary<string, Building> sourceBuildings) {
        if (m_LinkedSkins) {
            return;
        }

        for (int i = 0; i < linkSkins.Count; i++) {
            BuildingSkinComponent item = linkSkins[i];

            if (item != null && sourceBuildings.ContainsKey(item.linkBuilding)) {

                Building building = sourceBuildings[item.linkBuilding];

                // The as-cast yields null for any other object type, and the skin is then skipped.
                BuildingSmartGameObject smartObj = building.Object as BuildingSmartGameObject;
                if (smartObj != null) {
                    smartObj.buildingSkinComponents.Add(item);
                }
            }
        }

        m_LinkedSkins = true;
    }
    
    public SpriteAssetDataBase SpriteAssetDataBase {
        get { return null; }
    }

    public SpriteAssetDataBase ChangeSpriteAssetDataBase {
        get { return null; }
    }
}
