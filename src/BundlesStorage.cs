/*
 * Keeps a catalogue of asset bundles keyed by name, each with version, size, CRC, existence and
 * force-update values, plus a list of extra bundles. Deserialize reads a JSON document whose
 * data.main object holds the entries and whose data.extra object lists the extras. LoadFromFile
 * reads bundles_<major version>.json under Path into Deserialize, and SaveToFile writes a response
 * string to that same file. Subclasses can change how the file is read and which bundles count as
 * present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SimpleJSON;
using UnityEngine;

public class BundlesStorage
{
    [Serializable]
    public class AdditionalBundleParams
    {
        public string name;
        public string sceneName;
        public bool scene;
    }

    public const string BUNDLES_FILENAME_FORMAT = "bundles_{0}.json";
    /// <summary>
    /// Filled with base URL, a fixed folder, bundle type, major version, bundle version and name,
    /// ending for example in gv3/v12/ui.bundle.
    /// </summary>
    public const string BUNDLE_FULLNAME_FORMAT = "{0}{1}{2}/gv{3}/v{4}/{5}.bundle";

    public const string SAVE_PATH_FORMAT = "{0}/{1}";
    protected Dictionary<string, BundleParams> _bundles = new Dictionary<string, BundleParams>();

    public BundlesStorage(string destinationPath, int bundleVersion)
    {
        Path = destinationPath;
        MajorBundleVersion = bundleVersion;
    }

    public List<AdditionalBundleParams> AdditionalBundles { get; protected set; }
    public string Path { get; protected set; }
    public int MajorBundleVersion { get; protected set; }

    public Dictionary<string, BundleParams> Bundles
    {
        get
        {
            return _bundles;
        }
    }

    /// <summary>
    /// Keeps the first entry for a name; later params with the same name are ignored rather than
    /// replacing it.
    /// </summary>
    public void AddBundleParams(BundleParams bp)
    {
        if (!_bundles.ContainsKey(bp.name))
            _bundles.Add(bp.name, bp);
    }

    public void RemoveBundleParams(string bpName)
    {
        if (_bundles.ContainsKey(bpName))
            _bundles.Remove(bpName);
    }

    public void ExistBundleParams(string bpName, bool exist)
    {
        if (_bundles.ContainsKey(bpName))
        {
            BundleParams pb = _bundles[bpName];
            pb.isExist = exist;
            _bundles[bpName] = pb;
        }
    }

    public virtual bool IsContainsBundle(string bundleName)
    {
        return _bundles.ContainsKey(bundleName);
    }

    /// <summary>
    /// Goes through the virtual IsContainsBundle, so a subclass that narrows containment also makes
    /// its excluded bundles never match any CRC.
    /// </summary>
    public bool EqualCRC(string bundleName, uint crc)
    {
        if (!IsContainsBundle(bundleName))
            return false;
        return GetBundleParams(bundleName).crc == crc;
    }

    public BundleParams GetBundleParams(string bundleName)
    {
        return _bundles[bundleName];
    }

    public void Clear()
    {
        _bundles.Clear();
    }

    public bool IsLoaded()
    {
        return _bundles.Count > 0;
    }

    public string GetFilePath()
    {
        string filename = string.Format(BUNDLES_FILENAME_FORMAT, MajorBundleVersion);
        return string.Format(SAVE_PATH_FORMAT, Path, filename);
    }

    public virtual byte[] GetDataFromFile()
    {
        string filePath = GetFilePath();
        // A missing file is logged as an error and yields null, which LoadFromFile treats as a
        // failed load.
        if (!File.Exists(filePath))
        {
            Debug.LogErrorFormat("Bundles {1} file not exists, at path {0}", filePath, MajorBundleVersion);
            return null;
        }
        return File.ReadAllBytes(filePath);
    }

    //return false if file corrupted
    public virtual bool LoadFromFile()
    {
        var bytes = GetDataFromFile();
        // A null, empty or single-byte file goes to OnFailLoadFromFile, which here clears Unity's
        // asset-bundle cache.
        if (bytes != null && bytes.Length > 1)
        {
            string stringData = Encoding.UTF8.GetString(bytes);
            return Deserialize(stringData);
        }
        OnFailLoadFromFile();
        return false;
    }

    public virtual void OnFailLoadFromFile()
    {
        Caching.ClearCache();
    }

    public bool Deserialize(string resultString)
    {
        // Existing entries are cleared first, so a parse that throws midway leaves the storage
        // empty or partly filled.
        Clear();
        int count = 0;
        try
        {
            var node = JSONNode.Parse(resultString);
            // A missing data or main object makes a null reference throw, caught below and
            // reported as false.
            JSONClass data = node.AsObject["data"] as JSONClass;
            JSONClass list = data.AsObject["main"] as JSONClass;
            foreach (var item in list)
            {
                BundleParams pb = new BundleParams();
                pb.name = (item as KeyValuePair<string, JSONNode>?).Value.Key;
                var value = (item as KeyValuePair<string, JSONNode>?).Value.Value;
                // A value whose AsInt is 0 is read as an object with v, fs, crc, isExist and fu
                // fields; any other value is taken as the version number itself, with the other
                // fields left unset here.
                if (value.AsInt == 0)
                {
                    pb.version = value["v"].AsInt;
                    pb.filesize = value["fs"].AsInt;
                    // uint.Parse throws on a crc that is not a valid unsigned number, which aborts
                    // the whole parse and returns false.
                    pb.crc = uint.Parse(value["crc"]);
                    pb.isExist = value["isExist"].AsBool;
                    pb.forceUpdate = value["fu"].AsBool;
                }
                else
                {
                    pb.version = (item as KeyValuePair<string, JSONNode>?).Value.Value.AsInt;
                }
                pb.fullVersion = GetFullBundleVersion(pb.version);
                pb.fileName = string.Format(BUNDLE_FULLNAME_FORMAT, ConstantsNetwork.GetBaseURL(), "v2-bundles/", ConstantsNetwork.GetBundleType(), MajorBundleVersion, pb.version, pb.name);
                count++;
                AddBundleParams(pb);
            }
            // The extra section is optional; when it is absent, AdditionalBundles becomes an empty
            // list rather than null.
            var additional = data.AsObject["extra"] as JSONClass;
            AdditionalBundles=new List<AdditionalBundleParams>();
            if (additional != null)
            {
                foreach (var item in additional)
                {
                    var abp = new AdditionalBundleParams();
                    var item2 = item as KeyValuePair<string, JSONNode>?;
                    abp.name = item2.Value.Key;
                    abp.scene = item2.Value.Value["s"].AsBool;
                                   abp.sceneName = item2.Value.Value["sn"];
                    // Extras are kept only when their name is also a main entry, judged by the
                    // possibly overridden IsContainsBundle.
                    if (IsContainsBundle(abp.name))
                        AdditionalBundles.Add(abp);
                }

            }
        }
        catch (Exception e)
        {
            Debug.LogFormat("Exception reading bundles json {0}", e.Message);
            return false;
        }

        // A document with no main entries counts as failed even though it parsed.
        if (count == 0)
        {
            return false;
        }
        return true;
    }

    public string Serialize()
    {
        JSONClass output = new JSONClass();
        output.Add("status", "ok");
        JSONClass dataClass = new JSONClass();
        JSONClass dictClass = new JSONClass();
        // Each entry is written in object form under its name, with crc as a string, matching the
        // fields Deserialize reads; no extra section is written.
        foreach (var item in _bundles.Values)
        {
            var value = item;
            JSONClass itemClass = new JSONClass();  //for save 
            JSONData version = new JSONData(value.version);
            itemClass.Add("v", version);
            JSONData filesize = new JSONData(value.filesize);
            itemClass.Add("fs", filesize);
            JSONData crc = new JSONData(value.crc.ToString());
            itemClass.Add("crc", crc);
            JSONData exist = new JSONData(value.isExist.ToString());
            itemClass.Add("isExist", exist);
            JSONData forceUpdate = new JSONData(value.forceUpdate);
            itemClass.Add("fu", forceUpdate);
            dictClass.Add(item.name, itemClass);
        }
        dataClass.Add("main", dictClass);
        output.Add("data", dataClass);
        return output.ToString();
    }

    public bool SaveToFile(string responce)
    {
        byte[] bundlesBytes = Encoding.UTF8.GetBytes(responce);
        if (bundlesBytes.Length < 1)
            return false;

        string filename = string.Format(BUNDLES_FILENAME_FORMAT, MajorBundleVersion);

        // Creates Path if needed; File.Create overwrites any existing file of that name.
        Directory.CreateDirectory(Path);
        using (FileStream fileStream = File.Create(string.Format(SAVE_PATH_FORMAT, Path, filename)))
        {
            fileStream.Write(bundlesBytes, 0, bundlesBytes.Length);
        }
        return true;
    }

    private int GetFullBundleVersion(int version)
    {
        // Major 3 and version 12 give 3 * 100000 + 12 = 300012, so results stay distinct only
        // while versions are below 100000.
        return MajorBundleVersion * 100000 + version;
    }
}
