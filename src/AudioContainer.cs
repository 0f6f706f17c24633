/*
 * Deprecated ScriptableObject that holds named AudioData entries and looks them up by name or at
 * random.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Container for audio clips.
/// </summary>
[System.Obsolete("Use AudioDataBase insted.")]
public class AudioContainer : ScriptableObject
{
    #region fields
    public AudioData[] audio;
    #endregion

    #region methods
    public AudioClip GetClip(string name)
    {
        return GetAudioData(name).clip;
    }

    public AudioData GetAudioData(string name)
    {
        // With no match this yields a default AudioData whose clip is null, so GetClip returns
        // null rather than throwing.
        return audio.FirstOrDefault(e => e.name == name);
    }

    public AudioClip GetRandomClip()
    {
        return GetRandomAudioData().clip;
    }

    public AudioData GetRandomAudioData()
    {
        // The upper bound is exclusive, giving an index from 0 to Length-1; audio must be
        // non-empty.
        return audio[Random.Range(0, audio.Length)];
    }
    #endregion
}
