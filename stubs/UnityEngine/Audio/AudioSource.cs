// Stand-in for Unity's UnityEngine.AudioSource: holds its clip and settings and plays silently. A played clip
// counts as playing until its length (over pitch) has passed in Time.time, unless it loops; PlayOneShot sounds
// do not make the source playing. Nothing is heard.
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_AudioClip;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [SerializeField] float m_SpatialBlend;
        [SerializeField] AudioMixerGroup m_OutputAudioMixerGroup;

        bool m_Playing;
        bool m_Paused;
        float m_StartTime;      // Time.time at which the clip's time was 0
        float m_PausedAt;

        public AudioClip clip { get => m_AudioClip; set => m_AudioClip = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public float spatialBlend { get => m_SpatialBlend; set => m_SpatialBlend = Mathf.Clamp01(value); }
        public AudioMixerGroup outputAudioMixerGroup { get => m_OutputAudioMixerGroup; set => m_OutputAudioMixerGroup = value; }

        float ClipSeconds => m_AudioClip ? m_AudioClip.length / (m_Pitch > 0f ? m_Pitch : 1f) : 0f;

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused) return false;
                if (!m_Loop && Time.time - m_StartTime >= ClipSeconds && Time.time > m_StartTime) m_Playing = false;
                return m_Playing;
            }
        }

        public float time
        {
            get
            {
                if (m_Paused) return m_PausedAt;
                if (!isPlaying || !m_AudioClip) return 0f;
                var t = (Time.time - m_StartTime) * m_Pitch;
                return m_Loop && m_AudioClip.length > 0f ? Mathf.Repeat(t, m_AudioClip.length) : t;
            }
            set
            {
                if (m_Paused) m_PausedAt = value;
                else m_StartTime = Time.time - value / (m_Pitch > 0f ? m_Pitch : 1f);
            }
        }

        // A disabled or inactive source does not play, as in Unity.
        public void Play()
        {
            if (!isActiveAndEnabled || !m_AudioClip) return;
            m_Playing = true;
            m_Paused = false;
            m_StartTime = Time.time;
        }

        // A one-shot sound plays over the source without changing its state; there is nothing to hear.
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            m_PausedAt = time;
            m_Paused = true;
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_StartTime = Time.time - m_PausedAt / (m_Pitch > 0f ? m_Pitch : 1f);
        }
    }
}
