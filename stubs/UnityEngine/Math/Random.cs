// Stand-in for Unity's UnityEngine.Random: a seeded xorshift128 generator, so runs repeat exactly.
// The seed is fixed at start (0), and again after Host.Reset, until InitState is called.
using System;

namespace UnityEngine
{
    public static class Random
    {
        struct State
        {
            public uint s0, s1, s2, s3;
        }

        static State s_State = Seeded(0);

        static State Seeded(int seed)
        {
            // Fill the four words from the seed with a 32-bit linear congruential step, as xorshift needs a non-zero state.
            var st = new State();
            st.s0 = (uint)seed;
            st.s1 = st.s0 * 1812433253u + 1u;
            st.s2 = st.s1 * 1812433253u + 1u;
            st.s3 = st.s2 * 1812433253u + 1u;
            if ((st.s0 | st.s1 | st.s2 | st.s3) == 0) st.s3 = 1u;
            return st;
        }

        // A reset engine is a new run of the app: the generator starts again from its start seed.
        static Random() { StandIn.Host.Resetting += () => s_State = Seeded(0); }

        public static void InitState(int seed) { s_State = Seeded(seed); }

        static uint NextUInt()
        {
            var t = s_State.s0 ^ (s_State.s0 << 11);
            s_State.s0 = s_State.s1;
            s_State.s1 = s_State.s2;
            s_State.s2 = s_State.s3;
            s_State.s3 = s_State.s3 ^ (s_State.s3 >> 19) ^ t ^ (t >> 8);
            return s_State.s3;
        }

        // In [0, 1], both ends included.
        public static float value => (NextUInt() & 0x7FFFFFu) / (float)0x7FFFFFu;

        // Float range: min and max both included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            var t = value;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        // Int range: max excluded (when max < min the range runs the other way, min excluded).
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            long lo = minInclusive, hi = maxExclusive;
            if (lo < hi)
                return (int)(lo + (long)(NextUInt() % (ulong)(hi - lo)));
            return (int)(lo - (long)(NextUInt() % (ulong)(lo - hi)));
        }
    }
}
