// Stand-in for the iOS KeyChain plugin's KeyChainBinding: the keychain entry (an app key and its JSON
// data), kept in memory for the run.
public static class KeyChainBinding
{
    static string storedAppKey;
    static string storedData;

    // appKey is null when nothing is stored.
    public static void GetKeyChainData(out string appKey, out string jsonData)
    {
        appKey = storedAppKey;
        jsonData = storedData;
    }

    public static void SetKeyChainData(string appKey, string jsonData)
    {
        storedAppKey = appKey;
        storedData = jsonData;
    }

    public static void DeleteKeyChainData()
    {
        storedAppKey = null;
        storedData = null;
    }
}
