// Stand-in for Unity's UnityEngine.AudioClip: a named sound of a given length (serialized as m_Length in
// seconds and m_Frequency; a blank placeholder clip lasts 0 s). No sound data is kept.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] float m_Length;
        [SerializeField] int m_Frequency = 44100;

        internal AudioClip() { }

        public float length => m_Length;
        public int frequency => m_Frequency;
        public int samples => (int)(m_Length * m_Frequency);
    }
}
