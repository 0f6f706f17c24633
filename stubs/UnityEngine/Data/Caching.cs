// Stand-in for Unity's UnityEngine.Caching (the downloaded asset bundle cache). Nothing is cached unless the
// networking stand-in records a download with StandInMarkCached; ClearCache forgets everything.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Caching
    {
        static readonly HashSet<string> s_Cached = new HashSet<string>();

        public static bool ready { get { return true; } }
        public static int expirationDelay { get; set; } = 150 * 24 * 3600;

        public static bool IsVersionCached(string url, int version) { return s_Cached.Contains(url + "#" + version); }

        public static bool ClearCache()
        {
            s_Cached.Clear();
            return true;
        }

        internal static void StandInMarkCached(string url, int version) { s_Cached.Add(url + "#" + version); }
    }
}
