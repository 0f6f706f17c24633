/*
 * Keeps a key-value JSON object in the iOS keychain behind an in-memory cache. The first GetData
 * or SetData call loads the whole stored JSON, reads are then served from the cache, and a changed
 * value rewrites the whole object under one fixed app key. RemoveAllData deletes the keychain
 * entry and drops the cache, so the next access reloads it.
 */
using SimpleJSON;
using UnityEngine;

public class IOSKeyChainStorage
{
    private const string FY_APP_KEY = "fyappkey";
    private JSONClass _cachedData;
    
    public string GetData(string key)
    {
        if (_cachedData == null)
        {
            _cachedData = GetAllData();
        }

        return _cachedData[key];
    }

    public void SetData(string key, string data)
    {
        if (_cachedData == null)
        {
            _cachedData = GetAllData();
        }

        // Writes to the keychain only when the value differs, so repeating the same value costs
        // nothing.
        if (!data.Equals((string)_cachedData[key]))
        {
            _cachedData[key] = data;
            SaveAllData();
        }
    }

    public void RemoveAllData()
    {
        _cachedData = null;
        KeyChainBinding.DeleteKeyChainData();
    }
    
    private JSONClass GetAllData()
    {
        JSONClass jsonClass = new JSONClass();

        KeyChainBinding.GetKeyChainData(out string appKey, out string jsonData);

        Debug.LogFormat("appKey = {0}", appKey);
        
        // A null app key or a parse error leaves the empty object, so callers see missing keys
        // instead of an exception.
        if (appKey != null)
        {
            try
            {
                JSONNode jsonNode = JSONNode.Parse(jsonData);

                jsonClass = jsonNode.AsObject;
            }
            catch (System.Exception e)
            {
                Debug.LogError("Cant parse keychain json! " + e.Message);
            }
        }
        return jsonClass;
    }

    private void SaveAllData()
    {
        KeyChainBinding.SetKeyChainData(FY_APP_KEY, _cachedData.ToString());
    }
}
