/*
 * Variant of the bundle storage that reads the catalogue through Unity's WWW, waiting on it
 * synchronously, counts only entries flagged isExist as contained, and keeps the cache on a failed
 * load.
 */
using UnityEngine;

public class StreamingBundlesStorage : BundlesStorage
{
    public StreamingBundlesStorage(string destinationPath, int bundleVersion) : base(destinationPath, bundleVersion)
    {
    }

    public override bool IsContainsBundle(string bundleName)
    {
        return _bundles.ContainsKey(bundleName) && _bundles[bundleName].isExist;
    }

    public override void OnFailLoadFromFile()
    {
    }

    public override bool LoadFromFile()
    {
        WWW www = new WWW(GetFilePath());
        while (!www.isDone)
        {
        }
        string stringData = www.text;
        return !string.IsNullOrEmpty(stringData) && Deserialize(stringData);
    }
}
