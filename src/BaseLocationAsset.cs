/*
 * Abstract base for components that receive a loaded object from a named bundle; by default the
 * asset name is the file name of GetFullPath without its extension.
 */
using System.IO;
using UnityEngine;

public abstract class BaseLocationAsset : MonoBehaviour
{
    public enum LoadAssetType
    {
        GameObject,
        Sprite
    }
    
    public string bundleName;

    public abstract bool NeedLoad();

    public abstract void PutObject(Object obj);

    public abstract string GetFullPath();
    
    public virtual string GetAssetName()
    {
        return Path.GetFileNameWithoutExtension(GetFullPath());
    }
    
    public abstract LoadAssetType GetLoadAssetType();

    public abstract void ClearObject();
}
