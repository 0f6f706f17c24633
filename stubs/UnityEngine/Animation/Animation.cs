// Stand-in for Unity's legacy UnityEngine.Animation component: holds its clips (the default clip m_Animation and
// the list m_Animations), plays them by name and reports them playing until their length has passed in
// Time.time (looping clips play until stopped). PlayQueued starts a clip when the playing ones end.
// Nothing is animated. A clip name that the component lacks is not played (false), as in Unity.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public enum QueueMode
    {
        CompleteOthers = 0,
        PlayNow = 2
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
        [SerializeField] WrapMode m_WrapMode;

        readonly List<AnimationState> m_States = new List<AnimationState>();
        bool m_StatesBuilt;

        public AnimationClip clip { get => m_Animation; set => m_Animation = value; }

        List<AnimationState> States
        {
            get
            {
                if (!m_StatesBuilt)
                {
                    m_StatesBuilt = true;
                    if (m_Animations != null)
                        foreach (var c in m_Animations)
                            if (c) AddState(c, c.name);
                    if (m_Animation && Find(m_Animation.name) == null) AddState(m_Animation, m_Animation.name);
                }
                return m_States;
            }
        }

        AnimationState AddState(AnimationClip c, string stateName)
        {
            var s = new AnimationState(this, c, stateName);
            if (s.wrapMode == WrapMode.Default) s.wrapMode = m_WrapMode;
            m_States.Add(s);
            return s;
        }

        AnimationState Find(string stateName)
        {
            foreach (var s in m_States) if (s.name == stateName) return s;
            return null;
        }

        public AnimationState this[string name] { get { var _ = States; return Find(name); } }

        public AnimationClip GetClip(string name)
        {
            var s = this[name];
            return s != null ? s.clip : null;
        }

        public bool isPlaying
        {
            get
            {
                foreach (var s in States) if (s.IsPlaying()) return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            var s = this[name];
            return s != null && s.IsPlaying();
        }

        public bool Play() => m_Animation ? Play(m_Animation.name, PlayMode.StopSameLayer) : false;
        public bool Play(PlayMode mode) => m_Animation ? Play(m_Animation.name, mode) : false;
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);

        public bool Play(string animation, PlayMode mode)
        {
            var s = this[animation];
            if (s == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (var other in m_States) if (other != s) other.Halt();
            s.Start(0f);
            return true;
        }

        /// <summary>
        /// Both overloads start the clip at once with no blend and ignore fadeLength in this stub.
        /// Unity instead fades the clip in over fadeLength while it fades the other clips out.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        public AnimationState PlayQueued(string animation) => PlayQueued(animation, QueueMode.CompleteOthers);

        /// <summary>
        /// This stub returns the clip's own state, so queuing a clip that is already playing
        /// restarts or reschedules that same state. Unity instead plays a new copy of the state and
        /// returns the copy, leaving the playing one as it is.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            var s = this[animation];
            if (s == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return null;
            }
            if (queue == QueueMode.PlayNow)
            {
                s.Start(0f);
                return s;
            }
            var start = Time.time;
            foreach (var other in m_States)
                if (other != s && other.IsPlaying()) start = Mathf.Max(start, other.EndTime);
            if (float.IsPositiveInfinity(start))
                return s; // waits behind a looping clip forever
            s.StartAt(start);
            return s;
        }

        public void Stop()
        {
            foreach (var s in States) s.Halt();
        }

        public void Stop(string name)
        {
            var s = this[name];
            if (s != null) s.Halt();
        }

        public void Rewind()
        {
            foreach (var s in States) s.time = 0f;
        }

        public void Rewind(string name)
        {
            var s = this[name];
            if (s != null) s.time = 0f;
        }

        // Applies the current pose at once; there is nothing to pose.
        public void Sample() { }

        public IEnumerator GetEnumerator() => States.ToArray().GetEnumerator();
    }
}
