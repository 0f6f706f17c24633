// Stand-in for Unity's UnityEngine.AnimationClip (+ AnimationEvent): a named clip with a length in seconds
// (serialized as m_Length; a blank placeholder clip lasts 0 s), a wrap mode and its events. Nothing is animated.
using System;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        [SerializeField] float m_Length;
        [SerializeField] WrapMode m_WrapMode;
        [SerializeField] AnimationEvent[] m_Events = new AnimationEvent[0];

        public AnimationClip() { }

        public float length => m_Length;
        public float averageDuration => m_Length;
        public WrapMode wrapMode { get => m_WrapMode; set => m_WrapMode = value; }

        public AnimationEvent[] events
        {
            get => (AnimationEvent[])(m_Events ?? new AnimationEvent[0]).Clone();
            set => m_Events = value == null ? new AnimationEvent[0] : (AnimationEvent[])value.Clone();
        }
    }

    [Serializable]
    public sealed class AnimationEvent
    {
        public string functionName = "";
        public float time;
        public string stringParameter = "";
        public int intParameter;
        public float floatParameter;
        public Object objectReferenceParameter;
    }
}
