/*
 * Stores one player's progress as encrypted JSON in a single file under the app's persistent data
 * path, and keeps token, id and last-save-date strings in PlayerPrefs. Reads are lazy and cached:
 * GetLocalSaves decrypts the file once and returns that same object until ClearSave empties the
 * cache. Saving replaces the cache, then passes down the WriteLocalSaves overloads from object to
 * JSON to ciphertext to UTF-8 bytes to file. The last-save date is kept outside the file and
 * copied onto loaded data.
 */
using System.IO;
using System.Text;
using UnityEngine;

public class LocalStorage
{
    public bool isInitialSave;
    protected string m_Path;
    IOSKeyChainStorage _iosKeyChain = new IOSKeyChainStorage();

    public bool DontEncryptLocalSaves => ResourceManager.GetGeneralSettings().DontEncryptLocalSaves;

    public SaveUserData CachedUserProgress { get; private set; }

    public LocalStorage()
    {
        m_Path = Application.persistentDataPath;
    }

    public SaveUserData GetLocalSaves()
    {
        // The cache is filled only when null, so if ReadLocalSaves returns null (no file or a
        // failed decrypt) every later call reads the file again.
        if (CachedUserProgress == null)
        {
            CachedUserProgress = ReadLocalSaves();
        }

        return CachedUserProgress;
    }

    public void ClearSave()
    {
        CachedUserProgress = null;
    }

    public SaveUserData GetNewLocalSaves()
    {
        // When data is already cached it is returned unchanged and isInitialSave is left as it
        // was.
        if (CachedUserProgress == null)
        {
            CachedUserProgress = new SaveUserData(true);

            var input = CachedUserProgress.userData.userInputs.Find(x => x.key == "name");

            if(input.key != string.Empty)
            {
                input.name = Language.Get("UserInput.DefaultName", "Dialogues");
            }
            CachedUserProgress.adjustData.adjustStats.firstEntryTime = DateTimeUtils.GetCurrentTime();

            isInitialSave = true;
        }
        return CachedUserProgress;
    }

    public void SaveUserProgress(SaveUserData userProgress)
    {
        // The cache is set even for null, so passing null empties it like ClearSave while the file
        // on disk stays as it is.
        CachedUserProgress = userProgress;

        if (userProgress != null)
        {
            userProgress.progressData.TryInitCurrency();
            WriteLocalSaves(CachedUserProgress);
        }
    }

    public void ClearKeyChain()
    {
        _iosKeyChain.RemoveAllData();
    }

    public string GetGameToken()
    {
        return PlayerPrefs.GetString(Constants.GetKeyGameToken(), null);
    }
    public void SaveGameToken(string token)
    {
        PlayerPrefs.SetString(Constants.GetKeyGameToken(), token);
    }

    public string GetGameId()
    {
        return PlayerPrefs.GetString(Constants.GetKeyGameId(), null);
    }
    public void SaveGameId(string token)
    {
        PlayerPrefs.SetString(Constants.GetKeyGameId(), token);
    }
    #region LastSaveDate

    public long GetLastSaveDate()
    {
        var saveDateString = PlayerPrefs.GetString("PlayerPrefs.LastSaveDate");
        long result;
        // A missing or non-numeric stored value gives -1; for example an empty string fails
        // TryParse and returns -1.
        if (!long.TryParse(saveDateString, out result)) return -1;
        return result;
    }

    public void SetLastSaveDate(long value)
    {
        PlayerPrefs.SetString("PlayerPrefs.LastSaveDate", value.ToString());
    }

    public void SetLastSaveDate(string value)
    {
        PlayerPrefs.SetString("PlayerPrefs.LastSaveDate", value.ToString());
    }
    #endregion

    private SaveUserData ReadLocalSaves()
    {
        SaveUserData userData = null;
        if (File.Exists(m_Path + "/data.json"))
        {
            string contents = Encoding.UTF8.GetString(System.IO.File.ReadAllBytes(m_Path + "/data.json"));

            // A decrypt or parse failure is logged and swallowed, leaving userData null, the same
            // result callers get when no file exists.
            try
            {
                contents = EncryptStringSample.StringCipher.Decrypt(contents, "YOUR_SAVE_ENCRYPTION_KEY");
                userData = JsonUtility.FromJson<SaveUserData>(contents);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(new System.Exception("Cant decrypt saves!", ex));
            }
        }

        if (userData != null)
        {
            // The date always comes from PlayerPrefs, replacing whatever value the file held.
            userData.progressData.LastSaveDate = GetLastSaveDate();
        }

        return userData;
    }

    public void WriteLocalSaves(SaveUserData data)
    {
        WriteLocalSaves(JsonUtility.ToJson(data));
    }

    public void WriteLocalSaves(string toJson)
    {
        var encJson = EncryptStringSample.StringCipher.Encrypt(toJson, "YOUR_SAVE_ENCRYPTION_KEY");
        WriteLocalSaves(Encoding.UTF8.GetBytes(encJson));
    }

    private void WriteLocalSaves(byte[] bytes)
    {
        WriteLocalSaves(bytes, "data.json");
    }

    private void WriteLocalSaves(byte[] bytes, string fileName)
    {
        // An empty byte array writes nothing, so an existing save file is left intact.
        if (bytes.Length < 1)
        {
            return;
        }

        // File.Create truncates an existing file, so each write replaces the whole save.
        using (var file = System.IO.File.Create(m_Path + "/" + fileName))
        {
            file.Write(bytes, 0, bytes.Length);
            file.Flush();
        }
    }
}
