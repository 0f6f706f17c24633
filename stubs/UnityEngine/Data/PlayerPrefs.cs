// Stand-in for Unity's UnityEngine.PlayerPrefs: int, float and string values by key, persisted to
// <persistentDataPath>/PlayerPrefs.json (written on Save, when the app pauses or quits, and on StandIn.Host.Reset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static bool s_Dirty;

        static string FilePath { get { return Path.Combine(StandIn.Host.PersistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null) Load();
                return s_Values;
            }
        }

        static void Load()
        {
            s_Values = new Dictionary<string, object>();
            s_Dirty = false;
            string path = FilePath;
            if (!File.Exists(path)) return;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    JsonElement type = p.Value.GetProperty("t"), v = p.Value.GetProperty("v");
                    switch (type.GetString())
                    {
                        case "i": s_Values[p.Name] = v.GetInt32(); break;
                        case "f": s_Values[p.Name] = v.GetSingle(); break;
                        default: s_Values[p.Name] = v.GetString(); break;
                    }
                }
        }

        // Writes what is unsaved, then reads the file again (a new persistentDataPath, a restart).
        internal static void Reload()
        {
            if (s_Values != null && s_Dirty) Save();
            s_Values = null;
        }

        public static void Save()
        {
            if (s_Values == null) return;
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
                {
                    w.WriteStartObject();
                    foreach (KeyValuePair<string, object> e in s_Values)
                    {
                        w.WriteStartObject(e.Key);
                        if (e.Value is int i) { w.WriteString("t", "i"); w.WriteNumber("v", i); }
                        else if (e.Value is float f) { w.WriteString("t", "f"); w.WriteNumber("v", f); }
                        else { w.WriteString("t", "s"); w.WriteString("v", (string)e.Value); }
                        w.WriteEndObject();
                    }
                    w.WriteEndObject();
                }
                File.WriteAllBytes(FilePath, ms.ToArray());
            }
            s_Dirty = false;
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            s_Dirty = true;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) s_Dirty = true;
        }

        public static void DeleteAll()
        {
            Values.Clear();
            s_Dirty = true;
        }
    }
}
