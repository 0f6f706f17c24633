/*
 * Audio clip database that adds lookup by exact name and a uniform random pick over its entries.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/AudioClip DataBase")]
public class AudioDataBase : AssetDataBase<AudioClip, AssetBundleAudioClip>
{
    public AudioClip GetClip(string name)
    {
        return  GetAudioData(name).GetSource();
    }

    public AssetBundleAudioClip GetAudioData(string name)
    {
        return  assetDatas.FirstOrDefault(e=> e.name == name);
    }
    
    public AudioClip GetRandomClip()
    {
        return GetRandomAudioData().GetSource();
    }
    public AssetBundleAudioClip GetRandomAudioData()
    {
        // Random.Range with int bounds excludes the maximum, so with 3 entries the index is 0, 1
        // or 2.
        return assetDatas[Random.Range(0, assetDatas.Count)];
    }
}
