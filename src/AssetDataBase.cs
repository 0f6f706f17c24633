/*
 * ScriptableObject holding a serialized list of named asset entries; GetAsset returns the source
 * of the first entry whose name matches, or logs and returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetDataBase<T1, T2> : ScriptableObject where T1 : Object where T2 : AssetBundleObject<T1>, new()
{
    public string fullPath;
   [SerializeField]  public List<T2> assetDatas = new List<T2>();

   public T1 GetAsset(string name)
   {
     var asset =  assetDatas.Find(x => x.name == name);
     if (asset == null)
     {
       Debug.LogErrorFormat("Not found object {0}", name);
       return null;
     }

     return asset.GetSource();
   }
}
