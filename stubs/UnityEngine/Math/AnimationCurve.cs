// Stand-in for Unity's UnityEngine.AnimationCurve: keys evaluated with cubic Hermite interpolation
// (each key's out tangent and the next key's in tangent), clamped, looped or ping-ponged past the ends.
// In a data file it is written {"m_Curve":[{"m_Time":..,"m_Value":..,"m_InTangent":..,"m_OutTangent":..}],"m_PreInfinity":8,"m_PostInfinity":8}.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Curve = new Keyframe[0];
        [SerializeField] WrapMode m_PreInfinity = WrapMode.ClampForever;
        [SerializeField] WrapMode m_PostInfinity = WrapMode.ClampForever;

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>
        /// Unity also offers Linear and EaseInOut factory methods; this stub has only Constant.
        /// </summary>
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
            => new AnimationCurve(new Keyframe(timeStart, value, 0f, 0f), new Keyframe(timeEnd, value, 0f, 0f));

        // A copy of the keys, sorted by time; setting replaces them (sorted).
        public Keyframe[] keys
        {
            get { return m_Curve == null ? new Keyframe[0] : (Keyframe[])m_Curve.Clone(); }
            set
            {
                var k = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(k, (a, b) => a.time.CompareTo(b.time));
                m_Curve = k;
            }
        }

        public int length => m_Curve == null ? 0 : m_Curve.Length;

        public Keyframe this[int index] => m_Curve[index];

        public WrapMode preWrapMode { get => m_PreInfinity; set => m_PreInfinity = value; }
        public WrapMode postWrapMode { get => m_PostInfinity; set => m_PostInfinity = value; }

        public float Evaluate(float time)
        {
            var k = m_Curve;
            if (k == null || k.Length == 0) return 0f;
            if (k.Length == 1) return k[0].value;
            var first = k[0].time;
            var last = k[k.Length - 1].time;
            var span = last - first;
            if (time < first) time = Wrap(time, first, span, m_PreInfinity);
            else if (time > last) time = Wrap(time, first, span, m_PostInfinity);
            if (time <= first) return k[0].value;
            if (time >= last) return k[k.Length - 1].value;

            var i = 0;
            while (i < k.Length - 2 && time >= k[i + 1].time) i++;
            return Hermite(k[i], k[i + 1], time);
        }

        static float Wrap(float time, float first, float span, WrapMode mode)
        {
            if (span <= 0f) return time;
            switch (mode)
            {
                case WrapMode.Loop: return first + Mathf.Repeat(time - first, span);
                case WrapMode.PingPong: return first + Mathf.PingPong(time - first, span);
                default: return time;
            }
        }

        /// <summary>
        /// Tangent weights are never read here, so every segment is a plain cubic Hermite, whereas
        /// Unity evaluates keys with weighted tangents as Bezier segments.
        /// </summary>
        static float Hermite(Keyframe k0, Keyframe k1, float time)
        {
            var dt = k1.time - k0.time;
            if (dt <= 0f) return k0.value;
            var m0 = k0.outTangent;
            var m1 = k1.inTangent;
            if (float.IsInfinity(m0) || float.IsInfinity(m1)) return k0.value;
            var s = (time - k0.time) / dt;
            var s2 = s * s;
            var s3 = s2 * s;
            var h00 = 2f * s3 - 3f * s2 + 1f;
            var h10 = s3 - 2f * s2 + s;
            var h01 = -2f * s3 + 3f * s2;
            var h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1;
        }
    }
}
