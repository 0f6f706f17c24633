using System;
using UnityEngine;


/// <summary>
/// Struct with audio clip and name.
/// </summary>
[Serializable]
public struct AudioData
{
    public string name;
    public AudioClip clip;
    public float volumeScale;

    /// <summary>
    /// Name comes from the clip; volume scale 1 leaves the clip at its recorded level.
    /// </summary>
    public AudioData(AudioClip _clip)
    {
        clip = _clip;
        name = _clip.name;
        volumeScale = 1f;
    }
}
