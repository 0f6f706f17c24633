// Stand-in for Unity's UnityEngine.Time. Time advances only with the stand-in's frames (a fixed 1/60 s a
// frame, scaled by timeScale), so runs repeat exactly. UnityEngine.StandIn.Host drives it.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 1f / 60f;

        internal static float s_Time;
        internal static float s_UnscaledTime;
        internal static float s_DeltaTime;
        internal static float s_FixedTime;
        internal static int s_FrameCount;
        static float s_TimeScale = 1f;

        public static float time { get { return s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledTime { get { return s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return s_FrameCount == 0 ? 0f : FrameSeconds; } }
        /// <summary>
        /// Unity reports real elapsed seconds here, but this stub returns unscaledTime, which grows
        /// by a fixed 1/60 s for each stub frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float fixedTime { get { return s_FixedTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            s_Time = 0f; s_UnscaledTime = 0f; s_DeltaTime = 0f; s_FixedTime = 0f; s_FrameCount = 0;
            s_TimeScale = 1f; fixedDeltaTime = 0.02f;
        }

        internal static void Advance()
        {
            s_FrameCount++;
            s_DeltaTime = FrameSeconds * s_TimeScale;
            s_Time += s_DeltaTime;
            s_UnscaledTime += FrameSeconds;
        }
    }
}
