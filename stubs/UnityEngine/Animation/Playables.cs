// Stand-in for Unity's UnityEngine.Playables (PlayableGraph, DirectorUpdateMode) and UnityEngine.Animations
// (AnimationClipPlayable, AnimationPlayableOutput): plain holders of what the code connects; playing a graph
// animates nothing.
namespace UnityEngine.Playables
{
    public enum DirectorUpdateMode
    {
        DSPClock = 0,
        GameTime = 1,
        UnscaledGameTime = 2,
        Manual = 3
    }

    public struct PlayableGraph
    {
        sealed class Data
        {
            public string name;
            public bool playing;
            public bool destroyed;
            public DirectorUpdateMode mode = DirectorUpdateMode.GameTime;
        }

        Data m_Data;

        public static PlayableGraph Create() => Create(null);
        public static PlayableGraph Create(string name) => new PlayableGraph { m_Data = new Data { name = name } };

        public bool IsValid() => m_Data != null && !m_Data.destroyed;

        public void Play() { if (IsValid()) m_Data.playing = true; }
        public void Stop() { if (IsValid()) m_Data.playing = false; }

        public void Destroy()
        {
            if (m_Data == null) return;
            m_Data.playing = false;
            m_Data.destroyed = true;
        }

        public void SetTimeUpdateMode(DirectorUpdateMode value) { if (IsValid()) m_Data.mode = value; }
    }
}

namespace UnityEngine.Animations
{
    using UnityEngine.Playables;

    public struct AnimationClipPlayable
    {
        public PlayableGraph graph { get; private set; }
        public AnimationClip clip { get; private set; }

        public static AnimationClipPlayable Create(PlayableGraph graph, AnimationClip clip)
            => new AnimationClipPlayable { graph = graph, clip = clip, speed = 1 };

        /// <summary>
        /// Unity reads and sets speed through GetSpeed/SetSpeed extension methods, not a speed
        /// property; here speed starts at 1 and SetSpeed only stores the value.
        /// </summary>
        public double speed { get; private set; }

        public void SetSpeed(double value) { speed = value; }
    }

    public struct AnimationPlayableOutput
    {
        public PlayableGraph graph { get; private set; }
        public string name { get; private set; }
        public Animator target { get; private set; }
        public AnimationClipPlayable source { get; private set; }

        public static AnimationPlayableOutput Create(PlayableGraph graph, string name, Animator target)
            => new AnimationPlayableOutput { graph = graph, name = name, target = target };

        /// <summary>
        /// Takes only an AnimationClipPlayable and just stores it, whereas Unity's
        /// SetSourcePlayable accepts any playable.
        /// </summary>
        public void SetSourcePlayable(AnimationClipPlayable value) { source = value; }
    }
}
