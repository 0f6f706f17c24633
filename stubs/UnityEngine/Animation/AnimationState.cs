// Stand-in for Unity's UnityEngine.AnimationState: one clip's playback inside an Animation component.
// Its time runs with Time.time while it plays; a non-looping state stops once its time reaches the clip length.
namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal readonly Animation m_Owner;
        internal float m_StartTime;      // Time.time at which time was 0 (scaled by speed)
        internal bool m_Playing;
        float m_TimeWhenStopped;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            m_Owner = owner;
            this.clip = clip;
            this.name = name;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public AnimationClip clip { get; }
        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length => clip != null ? clip.length : 0f;

        public float time
        {
            get => m_Playing ? (Time.time - m_StartTime) * speed : m_TimeWhenStopped;
            set
            {
                if (m_Playing) m_StartTime = Time.time - (speed != 0f ? value / speed : 0f);
                else m_TimeWhenStopped = value;
            }
        }

        public float normalizedTime
        {
            get => length > 0f ? time / length : (m_Playing ? 0f : 1f);
            set => time = value * length;
        }

        bool Loops => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever;

        internal bool IsPlaying()
        {
            if (!m_Playing) return false;
            if (!Loops && time >= length && Time.time > m_StartTime)
            {
                m_Playing = false;
                m_TimeWhenStopped = 0f;
            }
            return m_Playing;
        }

        // Time at which a non-looping playing state ends; now for a stopped one, never for a looping one.
        internal float EndTime
        {
            get
            {
                if (!IsPlaying()) return Time.time;
                if (Loops) return float.PositiveInfinity;
                return m_StartTime + (speed != 0f ? length / speed : 0f);
            }
        }

        internal void Start(float fromTime)
        {
            m_Playing = true;
            m_StartTime = Time.time - (speed != 0f ? fromTime / speed : 0f);
        }

        internal void StartAt(float startTime)
        {
            m_Playing = true;
            m_StartTime = startTime;
        }

        internal void Halt()
        {
            m_Playing = false;
            m_TimeWhenStopped = 0f;
        }
    }
}
