// Stand-in for Unity's UnityEngine.Audio.AudioMixer, AudioMixerGroup and AudioMixerSnapshot: a mixer keeps the
// exposed parameter values set on it and its current snapshot; nothing is mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();

        internal AudioMixer() { }

        public AudioMixerSnapshot currentSnapshot { get; internal set; }

        public bool SetFloat(string name, float value)
        {
            m_Values[name] = value;
            return true;
        }

        // False (value 0) for a parameter never set.
        public bool GetFloat(string name, out float value) => m_Values.TryGetValue(name, out value);

    }

    public class AudioMixerGroup : Object
    {
        [SerializeField] AudioMixer m_AudioMixer;

        internal AudioMixerGroup() { }

        // A group always belongs to a mixer; a blank group gets a blank one of its own.
        public AudioMixer audioMixer => m_AudioMixer ? m_AudioMixer : (m_AudioMixer = new AudioMixer { name = name });
    }

    public class AudioMixerSnapshot : Object
    {
        [SerializeField] AudioMixer m_AudioMixer;

        internal AudioMixerSnapshot() { }

        public AudioMixer audioMixer => m_AudioMixer;

        public void TransitionTo(float timeToReach)
        {
            if (m_AudioMixer) m_AudioMixer.currentSnapshot = this;
        }
    }
}
