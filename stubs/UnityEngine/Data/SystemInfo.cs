// Stand-in for Unity's UnityEngine.SystemInfo: an Android phone. The device id is made once per
// persistentDataPath and kept there, so it is stable for one data folder and differs between folders.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(StandIn.Host.PersistentDataPath, "device-id");
                if (File.Exists(file)) return File.ReadAllText(file).Trim();
                string id = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, id);
                return id;
            }
        }

        public static int systemMemorySize { get { return 4096; } }
        public static string deviceModel { get { return "StandIn Android Phone"; } }
        public static string operatingSystem { get { return "Android OS 10 / API-29"; } }

        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
    }
}
