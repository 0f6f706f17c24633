/*
 * Serializable references to a Unity asset that lives either in an asset bundle, named by
 * bundleName and bundlePath, or behind a path reference when bundleName is empty. GetSource loads
 * the asset on first use and keeps it in a non-serialized field. Subclasses fix the asset type,
 * and the component variant returns a component taken from the loaded GameObject.
 */
using System;
using UnityEngine;

[Serializable]
public class AssetBundleObject<T> where T : UnityEngine.Object
{
    [SerializeField]
    public string name;

    [SerializeField, AssetBundleAttribute("m_Source")]
    public string bundleName;

    [SerializeField, AssetReferenceAttribute]
    public string bundlePath;

    [AssetPathAttribute("bundlePath", "bundleName", "name", true)]
    public string m_Source;
    /// <summary>
    /// Not serialized, so each instance loads its asset again on first request after
    /// deserialization.
    /// </summary>
    [NonSerialized]
    T m_object;

    public void AddSource(T source) 
    {
    }

    public void UpdateBundles()
    {
    }

    public void UpdateSource()
    {

    }

    public T GetSource()
    {
        // Unity objects compare equal to null once destroyed, so a destroyed cached asset is
        // loaded again here.
        if (m_object == null)
        {
            if (!string.IsNullOrEmpty(bundleName))
                m_object = AssetBundlesLoader.Instance.GetBundleAsset<T>(bundleName, bundlePath);
            else
                m_object = ResourceManager.GetAssetByReference<T>(bundlePath);
            
        }
        return (m_object);
    }

    public YieldInstruction GetSourceAsync(Action<T> callBack, bool useAssetCache = true)
    {
        if (m_object == null)
        {
            // With a bundle name, the loader receives the callback and its yield instruction is
            // returned; only the path-reference branch invokes the callback here.
            if (!string.IsNullOrEmpty(bundleName))
                return AssetBundlesLoader.Instance.GetBundleAssetAsync<T>(bundleName, bundlePath, callBack, useAssetCache);
            else
                m_object = ResourceManager.GetAssetByReference<T>(bundlePath);
        }
        EventHelper.SafeCall(callBack, m_object);
        return new YieldInstruction();
    }

    public void OnGetSourceAsync(T obj)
    {
    }
}

[Serializable]
public class AssetBundleAnimationClip : AssetBundleObject<AnimationClip>
{
}

[Serializable]
public class AssetBundleGameObject : AssetBundleObject<GameObject> { }

[Serializable]
public class AssetBundleDialogue : AssetBundleGameObject
{

}


[Serializable]
public class AssetBundleSprite : AssetBundleObject<Sprite> { }

[Serializable]
public class AssetBundleObject : AssetBundleObject<UnityEngine.Object> { }

[Serializable]
public class AssetBundleComponent<T> : AssetBundleObject<GameObject> where T : Component
{
    T component;

    public new T GetSource() 
    {
        // Uses Unity's bool conversion, so a missing or destroyed component triggers a new lookup;
        // a null GameObject leaves null returned.
        if (!component)
        {
            GameObject obj = base.GetSource();
            if (obj)
                component = obj.GetComponent<T>();
        }
        return component;
    }
}

[Serializable]
public class AssetBundleAudioClip : AssetBundleObject<AudioClip> 
{
    
    public float volumeScale = 1f;
}


[Serializable]
public class AssetBundleMaterial : AssetBundleObject<Material> { }


[Serializable]
public class AssetBundleTexture : AssetBundleObject<Texture> { }


[Serializable]
public class AssetBundleSO : AssetBundleObject<ScriptableObject> { }


[Serializable]
public class AssetBundleGameObjectArraySO : AssetBundleObject<GameObjectArraySO> { }
